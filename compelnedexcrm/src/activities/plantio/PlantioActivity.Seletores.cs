/*
 * Drives the chained pickers of the planting form: crop season (safra), property, planting plan,
 * planting type, cultivar and technology level. Each click handler loads or reuses the options
 * list in a field of the activity, then opens abreSeletorPopup with a callback that stores the
 * picked item and a final callback that resets state. Choosing an item higher in the chain blanks
 * the selections, cached lists and text fields that depend on it. Clicks on property, plan, type
 * or cultivar are refused with a message until the selections they need exist. A cached list set
 * back to null makes the next click query again.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using FFImageLoading;
using System;
using System.Collections.Generic;
using System.Linq;
using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;

namespace com.pelnedex.crm.activities.plantio
{
    public partial class PlantioActivity : CRMActivity
    {
        /// <summary>
        /// The season list is queried again on every click, using the business group and the
        /// service's start date, so no stale season list is kept.
        /// </summary>
        private async void ovTXT_Safra_Click(object sender, EventArgs e)
        {
            listSelectorSafra = await DroidUtils.ExecuteTask(() =>
            safraRep.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(),
            RegraAtendimento.atendimento.dataInicio)
            );

            this.abreSeletorPopup(Resource.String.plantios, listSelectorSafra, (View)sender, (s1, e1) =>
            {
                // The popup adapter returns a plain object, so Cast turns it into the typed entity
                // before it is stored.
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                safraSelecionado = item.Cast<Safra>();
                ((EditText)sender).Text = safraSelecionado.descricao;

                // A new season invalidates everything chosen under it. Talhão, property, plan,
                // cultivar and planting type are nulled, and so are their cached lists, so the
                // next click on each of those fields queries again for this season.
                ListSeletorAreaTalhao = null;
                ovTXT_AreaTalhao.Text = null;
                ovTXT_AreaTalhao.Enabled = true;
                talhaoFisicoSelecionado = null;


                listSelectorPropriedade = null;
                ovTXT_Propriedade.Text = null;
                propriedadeSelecionado = null;

                planoCultivoSelecionado = null;
                listSelectorPlanoCultivo = null;
                ovTXT_PlanoCultivo.Text = null;

                cultivarSelecionado = null;
                listSelectorCultivar = null;
                ovTXT_Cultivar.Text = null;

                tipoPlantioSelecionado = null;
                listSelectorTipoPlantio = null;
                ovTXT_TipoPlantio.Text = null;

                ovTXT_Propriedade.Enabled = true;

                // Planted area restarts at zero, and the text field shows "0" rather than being
                // left empty.
                AreaCultivavel = 0;
                ovTXT_AreaPlantio.Text = "0";
                // Order matters here. The default planting type is loaded first, and
                // ValidaUnidadeDeMedida writes a unit id and sigla onto the season before
                // AtualizaTitulosUnidadeMedida runs.
                CarregaTipoPlantioPadrao();
                AtualizaPacotes();
                PreencheAreaPlantio(0, false);
                AtualizaVariaveisDoPlanoSafra();
                ValidaUnidadeDeMedida();
                AtualizaTitulosUnidadeMedida();

                // The culture's average productivity is filled in only when the field is empty, so
                // a value the user typed is kept.
                if (ovTXT_ProdutividadePrevista.Text == string.Empty)
                {
                    CarregaProdutividadeMediaDaCultura();
                }

                if (safraSelecionado != null && propriedadeSelecionado != null)
                {
                    if (plantio == null || plantio.novo)
                    {
                        BuscaDecendiosPorSafraEPropriedade(safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade);
                    }
                }
                if (safraSelecionado != null && propriedadeSelecionado != null)
                {
                    if (plantio == null || plantio.novo)
                    {
                        if (IDFluxoDeAtividadeAcompanhamento == -1)
                        {
                            GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, talhaoFisicoSelecionado?.IDTalhaoFisico);
                        }
                    }
                }
            }, () =>
            {
                // Each popup call passes this callback, which returns DBNull.Value, and a null as
                // its third and fourth arguments.
                return DBNull.Value;
            }, null,
            (s1, s2) =>
            {
                // This final callback repeats the resets of the selection callback but leaves the
                // current season in place. It does not reload the default planting type, refresh
                // packages or change units.
                ListSeletorAreaTalhao = null;
                ovTXT_AreaTalhao.Text = null;
                ovTXT_AreaTalhao.Enabled = true;
                talhaoFisicoSelecionado = null;


                listSelectorPropriedade = null;
                ovTXT_Propriedade.Text = null;
                propriedadeSelecionado = null;

                planoCultivoSelecionado = null;
                listSelectorPlanoCultivo = null;
                ovTXT_PlanoCultivo.Text = null;

                cultivarSelecionado = null;
                listSelectorCultivar = null;
                ovTXT_Cultivar.Text = null;

                tipoPlantioSelecionado = null;
                listSelectorTipoPlantio = null;
                ovTXT_TipoPlantio.Text = null;

                ovTXT_Propriedade.Enabled = true;

                AreaCultivavel = 0;
                ovTXT_AreaPlantio.Text = "0";
            });
        }

        /// <summary>
        /// Reads the culture of the selected season through CulturaBO. A positive
        /// ProdutividadeMedia is written formatted with ToMetros. If there is no positive average,
        /// the field is blanked only for a new plantio, so an existing plantio keeps its value.
        /// Nothing happens when no season or culture id is set.
        /// </summary>
        private void CarregaProdutividadeMediaDaCultura()
        {
            if (safraSelecionado != null)
            {
                if (safraSelecionado.idCultura != null)
                {
                    var cultura = new CRM.Regras.regras.CulturaBO().Get(safraSelecionado.idCultura.Value);
                    if (cultura.ProdutividadeMedia != null && cultura.ProdutividadeMedia > 0)
                    {
                        ovTXT_ProdutividadePrevista.Text = cultura.ProdutividadeMedia.Value.ToMetros();
                    }
                    else if (plantio != null && plantio.novo)
                    {
                        ovTXT_ProdutividadePrevista.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Valida se a safra(Plano de plantio) selecionado possui um unidade de medida, caso não possui a mesma
        /// é setado com a unidade de medida de produtividade padrão.
        /// </summary>
        private void ValidaUnidadeDeMedida()
        {
            // The unit is written onto the selected Safra object itself. Both the id and the sigla
            // come from the context's default productivity unit, and only when the season has no
            // unit id.
            if (!safraSelecionado.idUnidMedProdutividade.HasValue)
            {
                safraSelecionado.idUnidMedProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().idUnidadeDeMedida;
                safraSelecionado.siglaUnidMedProdutividade = MobileContext.Instance.getUnidadeDeMedidaProdutividade().sigla;
            }
        }

        /// <summary>
        /// Loads the planting types for the season synchronously and keeps them in
        /// listSelectorTipoPlantio, so a later type click skips its query. The first entry with
        /// padrao == 1 becomes the selection. If there is none, the selection stays as it was, and
        /// callers have already nulled it.
        /// </summary>
        private void CarregaTipoPlantioPadrao()
        {
            listSelectorTipoPlantio = safraRep.findTipoDePlantioDaCultura(safraSelecionado.idSafra);
            var tipoPlantioSd = listSelectorTipoPlantio.FirstOrDefault(x => x.padrao == 1);
            if (tipoPlantioSd != null)
            {
                tipoPlantioSelecionado = tipoPlantioSd;
                ovTXT_TipoPlantio.Text = tipoPlantioSelecionado.descricao;
            }
        }

        /// <summary>
        /// Properties depend on the season, so without one this handler only shows the error
        /// message.
        /// </summary>
        private async void ovTXT_Propriedade_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                // idLocal starts at -1. It becomes the service's idLocal only when
                // ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES is set and the service has a
                // local. The value is passed to the property query.
                long? idLocal = -1;
                if (ATENDIMENTO_VALIDARLOCALATENDIMENTOATIVIDADES)
                {
                    if (RegraAtendimento.atendimento.idLocal != null)
                    {
                        idLocal = RegraAtendimento.atendimento.idLocal;
                    }
                }
                // A null or empty cached list is treated as "not loaded" and queried again. A
                // non-empty list is reused as it is.
                if ((listSelectorPropriedade == null ? new List<VinculoImobiliario>() : listSelectorPropriedade).Count == 0)
                {
                    listSelectorPropriedade = await DroidUtils.ExecuteTask(() =>
                    vinculoImobiliarioRep.FindPropriedadesParceiroAssistenciaTecnica(IDParceiro, true, true, idLocal, -1)
                    );
                }
                this.abreSeletorPopup(Resource.String.clientes, listSelectorPropriedade, (View)sender, (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    propriedadeSelecionado = item.Cast<VinculoImobiliario>();
                    ovTXT_Propriedade.Text = propriedadeSelecionado.propriedade_descricao;

                    // Choosing a property clears the plan, cultivar and talhão that hang under it.
                    // The season and planting type stay selected.
                    listSelectorPlanoCultivo = null;
                    planoCultivoSelecionado = null;
                    listSelectorPlanoCultivo = null;
                    ovTXT_PlanoCultivo.Text = null;
                    ovTXT_PlanoCultivo.Enabled = true;

                    ovTXT_AreaPlantio.Text = null;

                    listSelectorCultivar = null;
                    cultivarSelecionado = null;
                    cultivarSelecionado = null;
                    ovTXT_Cultivar.Text = null;

                    ListSeletorAreaTalhao = null;
                    talhaoFisicoSelecionado = null;
                    ovTXT_AreaTalhao.Text = null;
                    ovTXT_AreaTalhao.Enabled = true;

                    // The area is reset with true here, while the season handler passes false. The
                    // plan area is refreshed before the season's plan variables.
                    PreencheAreaPlantio(0, true);
                    AtualizaAreaPlano();
                    AtualizaVariaveisDoPlanoSafra();

                    if (ovTXT_ProdutividadePrevista.Text == string.Empty)
                    {
                        CarregaProdutividadeMediaDaCultura();
                    }

                    // Decêndios are looked up only for a plantio that is new or not yet created.
                    if (safraSelecionado != null && propriedadeSelecionado != null)
                    {
                        if (plantio == null || plantio.novo)
                        {
                            BuscaDecendiosPorSafraEPropriedade(safraSelecionado.idSafra, propriedadeSelecionado.idPropriedade);
                        }
                    }
                    if (safraSelecionado != null && propriedadeSelecionado != null)
                    {
                        if (plantio == null || plantio.novo)
                        {
                            // The workflow link check runs only when no follow-up activity flow is
                            // already set (-1). It receives the talhão id, which is null at this
                            // point because the talhão was just cleared.
                            if (IDFluxoDeAtividadeAcompanhamento == -1)
                            {
                                GetVerificaVinculoComFluxo(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario, talhaoFisicoSelecionado?.IDTalhaoFisico);
                            }
                        }
                    }
                }, () =>
                {
                    return DBNull.Value;
                }, null,
                (s1, e1) =>
                {
                    // Unlike the selection callback, this one also drops the property and planting
                    // type and reloads the default type. It needs safraSelecionado, which the
                    // outer check guarantees.
                    ListSeletorAreaTalhao = null;
                    ovTXT_AreaTalhao.Text = null;
                    ovTXT_AreaTalhao.Enabled = true;
                    talhaoFisicoSelecionado = null;


                    listSelectorPropriedade = null;
                    ovTXT_Propriedade.Text = null;
                    propriedadeSelecionado = null;

                    planoCultivoSelecionado = null;
                    listSelectorPlanoCultivo = null;
                    ovTXT_PlanoCultivo.Text = null;

                    cultivarSelecionado = null;
                    listSelectorCultivar = null;
                    ovTXT_Cultivar.Text = null;

                    tipoPlantioSelecionado = null;
                    listSelectorTipoPlantio = null;
                    ovTXT_TipoPlantio.Text = null;

                    ovTXT_Propriedade.Enabled = true;

                    AreaCultivavel = 0;
                    ovTXT_AreaPlantio.Text = "0";

                    CarregaTipoPlantioPadrao();
                    AtualizaPacotes();

                    PreencheAreaPlantio(0, false);
                    AtualizaVariaveisDoPlanoSafra();
                    ValidaUnidadeDeMedida();
                    AtualizaTitulosUnidadeMedida();
                });
            }
            else
            {
                // The message names the first missing link. For example, with no season it shows
                // the plantios label, and with a season but no property it shows the clientes
                // label.
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.ERRO_NENHUM_SELECIONADO, safraSelecionado == null ? GetString(Resource.String.plantios) : GetString(Resource.String.clientes)), DCMessagePosition.Bottom);
            }
        }

        private void ovTXT_PlanoCultivo_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null && propriedadeSelecionado != null)
            {
                // The plan list is rebuilt synchronously on every click, from the repository for
                // this season and property.
                listSelectorPlanoCultivo = new List<PlanoPlantio>();
                listSelectorPlanoCultivo = planoPlantioRep.findPlanosDePlantio(safraSelecionado.idSafra, propriedadeSelecionado.idVinculoImobiliario);

                if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                {
                    // Plans held in the current service that are not deleted and match this season
                    // and property are merged in.
                    var listAtendimento = RegraAtendimento.atendimento.listPlanoPlantio
                        .Where(s => !s.excluido
                        && s.idSafra == safraSelecionado.idSafra &&
                        s.idVinculoImobiliario == propriedadeSelecionado.idVinculoImobiliario);

                    if (listAtendimento != null && (listAtendimento.Count() > 0))
                    {
                        var listAtendimentoPlano = listAtendimento.ToList();

                        // Plans from the service come first in the Union, so GroupBy on
                        // idPlanoPlantio keeps their version. For example, service plan 7 plus
                        // repository plans 7 and 9 give [7 from the service, 9]. Deleted
                        // repository plans are filtered out only on this path. When the service
                        // has no matching plans, the repository list is used as returned.
                        listSelectorPlanoCultivo = listAtendimentoPlano.Union(
                        listSelectorPlanoCultivo.Where(s => !s.excluido)
                        )
                        .GroupBy(s => s.idPlanoPlantio).Select(s => s.FirstOrDefault()).ToList();
                    }
                }

                this.abreSeletorPopup(Resource.String.plano_cultivos, listSelectorPlanoCultivo, (View)sender, (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    planoCultivoSelecionado = item.Cast<PlanoPlantio>();
                    ovTXT_PlanoCultivo.Text = planoCultivoSelecionado.talhao_descricao;

                    // The area comes from the chosen plan. Talhão selection is locked while a plan
                    // is set.
                    AtualizaAreaPlantio(0, true);
                    ovTXT_AreaTalhao.Enabled = false;
                }, () =>
                {
                    return DBNull.Value;
                }, null, (s1, e1) =>
                {
                    // Clearing the plan unlocks the talhão field again and blanks cultivar, talhão
                    // and area, then resets the area with true.
                    listSelectorPlanoCultivo = null;
                    planoCultivoSelecionado = null;
                    listSelectorPlanoCultivo = null;
                    ovTXT_PlanoCultivo.Text = null;
                    ovTXT_PlanoCultivo.Enabled = true;

                    ovTXT_AreaPlantio.Text = null;

                    listSelectorCultivar = null;
                    cultivarSelecionado = null;
                    ovTXT_Cultivar.Text = null;

                    ListSeletorAreaTalhao = null;
                    ovTXT_AreaTalhao.Text = null;
                    ovTXT_AreaTalhao.Enabled = true;
                    PreencheAreaPlantio(0, true);
                });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.ERRO_NENHUM_SELECIONADO, safraSelecionado == null ? GetString(Resource.String.plantios) : GetString(Resource.String.clientes)), DCMessagePosition.Bottom);
            }
        }

        private async void ovTXT_TipoPlantio_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                // The type list may already be filled by CarregaTipoPlantioPadrao, and then no
                // query runs.
                if ((listSelectorTipoPlantio == null ? new List<TipoPlantio>() : listSelectorTipoPlantio).Count == 0)
                {
                    listSelectorTipoPlantio = await DroidUtils.ExecuteTask(() => safraRep.findTipoDePlantioDaCultura(safraSelecionado.idSafra));
                }
                this.abreSeletorPopup(Resource.String.tipo_de_plantios, listSelectorTipoPlantio, (View)sender, (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    tipoPlantioSelecionado = item.Cast<TipoPlantio>();
                    ovTXT_TipoPlantio.Text = tipoPlantioSelecionado.descricao;
                    // Dropping the cultivar list forces the next cultivar click to query again.
                    // The selected cultivar itself is kept.
                    listSelectorCultivar = null;
                }, () =>
                {
                    return DBNull.Value;
                }, null, (s1, e1) =>
                {
                    // Only the selection is cleared. The field text and the cached type list stay.
                    tipoPlantioSelecionado = null;
                });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.ERRO_NENHUM_SELECIONADO, GetString(Resource.String.plantios)), DCMessagePosition.Bottom);
            }
        }

        private async void ovTXT_Cultivar_Click(object sender, EventArgs e)
        {
            if (safraSelecionado != null)
            {
                if ((listSelectorCultivar == null ? new List<Cultivar>() : listSelectorCultivar).Count == 0)
                {
                    // The cultivar query uses the season, partner and selected talhão. The talhão
                    // id is passed as null when no talhão is chosen.
                    listSelectorCultivar = await DroidUtils.ExecuteTask(() => safraRep.findCultivaresDaCultura(safraSelecionado.idSafra, null, IDParceiro, talhaoFisicoSelecionado?.IDTalhaoFisico));
                }
                this.abreSeletorPopup(Resource.String.variaveis, listSelectorCultivar, (View)sender, (s1, e1) =>
                {
                    var item = e1.Parent.GetItemAtPosition(e1.Position);
                    cultivarSelecionado = item.Cast<Cultivar>();
                    ovTXT_Cultivar.Text = cultivarSelecionado.descricao;
                }, () =>
                {
                    return DBNull.Value;
                }, null, (s1, e1) =>
                {
                    // Clearing leaves the cultivar text and cached list untouched.
                    cultivarSelecionado = null;
                });
            }
            else
            {
                DCUtils.MostraMensagem(string.Empty, GetString(Resource.String.ERRO_NENHUM_SELECIONADO, GetString(Resource.String.plantios)), DCMessagePosition.Bottom);
            }
        }

        /// <summary>
        /// Technology level needs no prior selection. Its list is loaded once per empty cache from
        /// the group, with false as the query flag.
        /// </summary>
        private async void ovTXT_NivelTecnologico_Click(object sender, EventArgs e)
        {
            if ((listSelectorNivelTecnologico == null ? new List<NivelTecnologico>() : listSelectorNivelTecnologico).Count == 0)
            {
                listSelectorNivelTecnologico = await DroidUtils.ExecuteTask(() => safraRep.findNivelTecnologicoDoGrupo(false));
            }
            this.abreSeletorPopup(Resource.String.nivel_tecnologico, listSelectorNivelTecnologico, (View)sender, (s1, e1) =>
            {
                var item = e1.Parent.GetItemAtPosition(e1.Position);
                nivelTecnologicoSelecionado = item.Cast<NivelTecnologico>();
                ((EditText)sender).Text = nivelTecnologicoSelecionado.descricao;

                // Packages and production are recalculated after the level changes.
                AtualizaPacotes();
                AtualizaProducao();
            }, () =>
            {
                return DBNull.Value;
            }, null, (s1, e1) =>
            {
                // Clearing blanks purchase potential and expected productivity before packages and
                // production are recalculated without a level. The next season or property pick
                // therefore refills productivity from the culture average.
                ovTXT_PotencialDeCompra.Text = null;
                ovTXT_ProdutividadePrevista.Text = null;
                nivelTecnologicoSelecionado = null;
                AtualizaPacotes();
                AtualizaProducao();
            });
        }
    }
}
