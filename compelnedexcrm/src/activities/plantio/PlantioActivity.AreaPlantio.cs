/*
 * Drives the planting screen's area and plan fields: it fills the selectors, derives the
 * cultivable area and the upper bound for the planting area, and pulls plan-of-harvest defaults
 * into the form. Entry from an activity flow loads harvest, property and plot from that flow and
 * locks them. Then PreencheAreaPlantio and AtualizaVariaveisDoPlanoSafra recompute the area. The
 * methods share AreaCultivavel, maxValorArea and the selected* fields, and SetaAreaPlantio is the
 * common writer of the planting-area text. The planoSafraEmProcessamento flag stops the
 * plan-variable refresh from re-entering itself while it updates fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Graphics.Drawables;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.plantiocolheitaplanosafra;
using com.pelnedex.crm.arquitetura.repository.propriedade;
using com.pelnedex.crm.arquitetura.repository.stand;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.arquitetura.regras.plantio;
using com.pelnedex.crm.domain.cultivar;
using com.pelnedex.crm.domain.estadio;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.stand;
using Stand = com.pelnedex.crm.domain.stand.Stand;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.fragments;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM.Regras.exception;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.domain.plantio;

namespace com.pelnedex.crm.activities.plantio
{
    public partial class PlantioActivity : CRMActivity
    {
        /// <summary>
        /// Fills the screen from an activity flow. The progress dialog covers the whole run and is
        /// dismissed in finally, even on error. Business-rule errors become a bottom message. Other
        /// exceptions are rethrown out of this async void method.
        /// </summary>
        private async void ControlaPlantioPorFluxoDeAtividade()
        {
            var tpd = new TransparentProgressDialog(this, Resource.Drawable.loader);
            tpd.Show();

            try
            {
                // A flow already on the screen is reused. Otherwise the controller's instance is
                // taken, and the business object is queried only when both are null.
                if (FluxoDeAtividadeAcompanhamento == null)
                {
                    if (FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento != null)
                        FluxoDeAtividadeAcompanhamento = FluxoDeAtividadeAcompanhamentoController.FluxoDeAtividadeAcompanhamento;
                    else
                        FluxoDeAtividadeAcompanhamento = await new FluxoDeAtividadeAcompanhamentoBO().GetAsync(IDFluxoDeAtividadeAcompanhamento, true, true, false);
                }

                // With no SafraEntidade the id is null; a null or empty result leaves
                // safraSelecionado null and the text null.
                safraSelecionado = (await SeletorRepository.SafraByIDAsync(this.FluxoDeAtividadeAcompanhamento.SafraEntidade?.IDSafra, false))?.FirstOrDefault();

                ovTXT_Safra.Text = safraSelecionado?.descricao;

                // The list is filtered to the flow's partner and property, so the match below
                // picks that property out of it.
                List<Propriedade> propriedades = await new PropriedadeBO().GetListPorParceiroAsync(this.FluxoDeAtividadeAcompanhamento.IDParceiro,
                                                                                            this.FluxoDeAtividadeAcompanhamento.IDPropriedade,
                                                                                            true, true, false,true,-1, true);

                if (propriedades != null
                    && propriedades.Count > 0)
                {
                    var prop = propriedades.Where(s => s.IDPropriedade == FluxoDeAtividadeAcompanhamento.IDPropriedade).FirstOrDefault();

                    // The matched property's real-estate link id is resolved through the
                    // repository to get the record used as propriedadeSelecionado.
                    propriedadeSelecionado = propriedadeSelecionado = await vinculoImobiliarioRep.findVinculoImobiliarioAsync(prop.vi_idVinculoImobiliario.Value);

                    ovTXT_Propriedade.Text = propriedadeSelecionado.propriedade_descricao;
                }

                if (FluxoDeAtividadeAcompanhamento.TalhaofisicoEntidade != null)
                {
                    // The plot is built from the flow's entity. A null Cultivavel becomes a
                    // consumed cultivable area of 0.
                    this.talhaoFisicoSelecionado = new TalhaoFisico()
                    {
                        IDTalhaoFisico = FluxoDeAtividadeAcompanhamento.TalhaofisicoEntidade.idtalhaofisico,
                        Nome = FluxoDeAtividadeAcompanhamento.TalhaofisicoEntidade.Nome,
                        AreaTalhaoFisico = FluxoDeAtividadeAcompanhamento.TalhaofisicoEntidade.Area,
                        AreaCultivavelConsumida = FluxoDeAtividadeAcompanhamento.TalhaofisicoEntidade.Cultivavel.HasValue ? FluxoDeAtividadeAcompanhamento.TalhaofisicoEntidade.Cultivavel.Value : 0
                    };

                    ovTXT_AreaTalhao.Text = this.talhaoFisicoSelecionado != null ? this.talhaoFisicoSelecionado.Nome : string.Empty;

                    // Validation is prepared again after the plot field is filled.
                    fv.PrepareValidation(FormElements, this.SomenteLeitura, true);
                }

                // IDParceiro must be set before PreencheAreaPlantio, which passes it to the
                // planting rules.
                this.IDParceiro = FluxoDeAtividadeAcompanhamento.IDParceiro;

                // These values come from the flow, so their selectors are locked.
                ovTXT_Safra.Enabled = false;
                ovTXT_Propriedade.Enabled = false;
                ovTXT_AreaTalhao.Enabled = false;
                ovTXT_PlanoCultivo.Enabled = false;

                // The current planting adds 0. areaTalhaoClick true keeps SetaAreaPlantio from
                // overwriting AreaCultivavel with the computed bound.
                PreencheAreaPlantio(0, true);

                AtualizaVariaveisDoPlanoSafra();
            }
            catch (Exception ex)
            {
                if (ex is RegraNegocioException)
                    DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom);
                else
                    throw ex;
            }
            finally { tpd.Dismiss(); }
        }

        /// <summary>
        /// Rebuilds the selections from a saved planting. Each one is first reset to null, so a
        /// missing id clears an earlier choice. Descriptions come from the planting's own fields;
        /// only harvest and property are looked up. Stand and stage come from
        /// plantioColheitaComplemento, not from the planting.
        /// </summary>
        private void InicializaSeletores(Plantio plantio)
        {
            safraSelecionado = null;
            // An idSafra of 0 means no harvest.
            if (plantio.idSafra != 0)
            {
                safraSelecionado = safraRep.GetPorID(plantio.idSafra);
            }

            cultivarSelecionado = null;
            if (plantio.idVariedade.HasValue)
            {
                cultivarSelecionado = new Cultivar()
                {
                    idCultivar = plantio.idVariedade.Value,
                    descricao = plantio.variedade_descricao
                };
            }

            nivelTecnologicoSelecionado = null;
            if (plantio.idNivelTecnologico.HasValue)
            {
                nivelTecnologicoSelecionado = new NivelTecnologico()
                {
                    idNivelTecnologico = plantio.idNivelTecnologico.Value,
                    descricao = plantio.nivelTecnologico_descricao
                };
            }

            tipoPlantioSelecionado = null;
            if (plantio.idTipoPlantio.HasValue)
            {
                tipoPlantioSelecionado = new TipoPlantio()
                {
                    idTipoPlantio = plantio.idTipoPlantio.Value,
                    descricao = plantio.tipoPlantio_descricao
                };
            }

            talhaoFisicoSelecionado = null;
            if (plantio.IDTalhaoFisico.HasValue)
            {
                talhaoFisicoSelecionado = new TalhaoFisico()
                {
                    IDTalhaoFisico = plantio.IDTalhaoFisico.Value,
                    Nome = plantio.TalhaoFisico_Descricao
                };
            }

            standSelecionado = null;
            if (plantioColheitaComplemento != null)
            {
                if (plantioColheitaComplemento.IDStand.HasValue)
                {
                    standSelecionado = new Stand()
                    {
                        idStand = plantioColheitaComplemento.IDStand.Value,
                        descricao = plantioColheitaComplemento.StandEntidade.Descricao
                    };
                }
            }

            estadioSelecionado = null;
            if (plantioColheitaComplemento != null)
            {
                if (plantioColheitaComplemento.IDEstagio.HasValue)
                {
                    estadioSelecionado = new Estadio()
                    {
                        idEstadio = plantioColheitaComplemento.IDEstagio.Value,
                        descricao = plantioColheitaComplemento.EstagioEntidade.Descricao
                    };
                }
            }

            // Unlike the other selections, the property is not reset first, so without an id it
            // keeps its previous value.
            if (plantio.idVinculoImobiliario.HasValue)
            {
                propriedadeSelecionado = vinculoImobiliarioRep.findVinculoImobiliario(plantio.idVinculoImobiliario.Value);
            }
        }

        /// <summary>
        /// AreaCultivavel is computed first because its string is an input to the rule. The rule's
        /// result goes to SetMaxValorArea, and then maxValorArea is written to the field.
        /// </summary>
        private void PreencheAreaPlantio(decimal valorDoPlantioAtual = 0, bool areaTalhaoClick = false)
        {
            InformaAreaCultivavelDoProdutor(valorDoPlantioAtual);

            SetMaxValorArea(RegraPlantio.PreencheAreaPlantio(
                planoCultivoSelecionado,
                propriedadeSelecionado,
                safraSelecionado,
                IDParceiro,
                IDPlantio,
                this.AreaCultivavel.ToString(),
                ovTXT_AreaPlantio.Text,
                talhaoFisicoSelecionado
            ));

            SetaAreaPlantio(maxValorArea, areaTalhaoClick);
        }

        private void InformaAreaCultivavelDoProdutor(decimal valorDoPlantioAtual = 0)
        {
            decimal areaCultivavelUsada = RegraPlantio.InformaAreaCultivavelDoProdutor(
                 propriedadeSelecionado,
                 safraSelecionado,
                 IDParceiro,
                 IDPlantio
            );

            // Example: the rule returns 120.5 and the current planting is 30, so AreaCultivavel is
            // 150.5.
            AreaCultivavel = areaCultivavelUsada + valorDoPlantioAtual;
        }

        /// <summary>
        /// Loads plan-of-harvest defaults only for a new planting; a set IDPlantio skips it. A
        /// missing selection is sent to the repository as -1.
        /// </summary>
        protected void AtualizaVariaveisDoPlanoSafra()
        {
            if (this.planoSafraEmProcessamento)
                return;
            if (IDPlantio.HasValue)
                return;

            long idSafra = safraSelecionado?.idSafra ?? -1;
            long idVinculoImobiliario = propriedadeSelecionado?.idVinculoImobiliario ?? -1;
            long idPropriedade = propriedadeSelecionado?.idPropriedade ?? -1;
            long idPlantioPlano = planoCultivoSelecionado?.idPlanoPlantio ?? -1;

            var vpi = PlantioColheitaPlanoSafraRepository.Instance.findVariaveisParaPlanoInsumo(TipoPlantioColheita.Plantio, IDParceiro, idSafra, idPropriedade, idVinculoImobiliario, idPlantioPlano);
            // The flag is raised before the field updates below, so any nested call made while
            // they run returns at once; it is cleared at the end.
            this.planoSafraEmProcessamento = true;
            if (vpi == null)
            {
                // With no plan variables, every plan-derived field is cleared and the bound drops
                // to 0.
                this.ovTXT_AreaPlano.Text = string.Empty;
                this.maxValorArea = 0;
                this.ovTXT_AreaPlantio.Text = string.Empty;
                ovTXT_NivelTecnologico.Text = null;
                this.nivelTecnologicoSelecionado = null;
                this.ovTXT_PotencialDeCompra.Text = string.Empty;
                this.ovTXT_ProdutividadePrevista.Text = string.Empty;
                this.ovTXT_Producao.Text = string.Empty;
            }
            else
            {
                // Without a plot, the bound is the plan's cultivable area. With a plot, it is
                // recomputed by the same rule that PreencheAreaPlantio uses.
                maxValorArea = this.talhaoFisicoSelecionado == null
                    ? vpi.areaCultivavel
                    : RegraPlantio.PreencheAreaPlantio(
                         this.planoCultivoSelecionado,
                         this.propriedadeSelecionado,
                         this.safraSelecionado,
                         this.IDParceiro,
                         IDPlantio,
                         this.AreaCultivavel.ToString(),
                         this.ovTXT_AreaPlantio.Text,
                         this.talhaoFisicoSelecionado
                     );

                // areaTalhaoClick defaults to false here, so a nonzero bound also replaces
                // AreaCultivavel.
                SetaAreaPlantio(maxValorArea);

                this.ovTXT_AreaPlano.Text = vpi.areaPlano.ToMetros();

                // A positive plan area caps the shown area without changing maxValorArea. Example:
                // a bound of 100 and a plan of 80 show 80. A plan of 0 applies no cap.
                if (vpi.areaPlano > 0 && maxValorArea > vpi.areaPlano)
                    SetaAreaPlantio(vpi.areaPlano);

                // The level is cleared first so a plan without a level leaves none selected.
                ovTXT_NivelTecnologico.Text = null;
                this.nivelTecnologicoSelecionado = null;

                if (vpi.idNivelTecnologico.HasValue)
                {
                    nivelTecnologicoSelecionado = (listSelectorNivelTecnologico ?? safraRep.findNivelTecnologicoDoGrupo(false)).Where(s => s.idNivelTecnologico == vpi.idNivelTecnologico.Value).FirstOrDefault();
                    // A plan level id with no match in the list leaves nivelTecnologicoSelecionado
                    // null, and the text then stays empty.
                    this.ovTXT_NivelTecnologico.Text = this.nivelTecnologicoSelecionado?.descricao;
                }

                // Formatted as currency with configMonetaria; a missing value clears the field.
                this.ovTXT_PotencialDeCompra.Text = !vpi.potencialDeCompra.HasValue
                    ? null
                    : string.Format(configMonetaria, "{0:C}", vpi.potencialDeCompra.Value);

                this.ovTXT_ProdutividadePrevista.Text = !vpi.produtividadePrevista.HasValue
                    ? null
                    : vpi.produtividadePrevista.Value.ToNumero(2);

                // Runs last because production is derived from the area and productivity texts
                // written above.
                AtualizaProducao();
            }
            this.planoSafraEmProcessamento = false;
        }

        private void AtualizaProducao()
        {
            // Production comes from the two field texts, not stored numbers, so it reflects
            // whatever those fields currently show.
            this.ovTXT_Producao.Text = RegraPlantio.AtualizaProducao(
                this.ovTXT_AreaPlantio.Text,
                this.ovTXT_ProdutividadePrevista.Text
            );
        }

        private void AtualizaPacotes()
        {
            // Packages for the harvest and level come first. Only when the rule returns null does
            // the plan lookup below fill the fields.
            var pacotes = RegraPlantio.AtualizaPacotes(
                this.safraSelecionado,
                this.nivelTecnologicoSelecionado
            );

            if (pacotes != null)
            {
                this.ovTXT_PotencialDeCompra.Text = pacotes.Item1;
                this.ovTXT_ProdutividadePrevista.Text = pacotes.Item2;
                return;
            }

            long idSafra = safraSelecionado?.idSafra ?? -1;
            long idPropriedade = propriedadeSelecionado?.idPropriedade ?? -1;
            long? idNivelTecnologico = nivelTecnologicoSelecionado?.idNivelTecnologico;

            var dadosPlano = PlantioColheitaPlanoSafraRepository.Instance.findDadosPlanoSafraPropriedade(
                IDParceiro,
                idSafra,
                idPropriedade,
                idNivelTecnologico
            );

            // The plan values are used only when the lookup reports exactly one record with the
            // selected level. Otherwise both fields keep their current text.
            if (dadosPlano != null
                && dadosPlano.quantidade == 1
                && dadosPlano.idNivelTecnologico == idNivelTecnologico)
            {
                this.ovTXT_PotencialDeCompra.Text = string.Format(configMonetaria, "{0:C}", dadosPlano.potencialDeCompra);
                this.ovTXT_ProdutividadePrevista.Text = dadosPlano.produtividadePrevista.ToMetros();
            }
        }

        /// <summary>
        /// Three cases. A value of 0 on a new planting shows AreaCultivavel and makes it the bound.
        /// A value of 0 on an existing planting shows its saved area. Any other value is shown and,
        /// unless areaTalhaoClick, becomes AreaCultivavel. A null value fails the == 0 tests, so it
        /// takes the last branch and shows 0.
        /// </summary>
        private void SetaAreaPlantio(decimal? valor, bool areaTalhaoClick = false)
        {

            if (this.plantio == null && valor == 0)
            {
                ovTXT_AreaPlantio.Text = AreaCultivavel.ToMetros();

                SetMaxValorArea(AreaCultivavel);
            }
            else if (this.plantio != null && valor == 0)
            {
                ovTXT_AreaPlantio.Text = this.plantio.area.GetValueOrDefault().ToMetros();
            }
            else
            {
                ovTXT_AreaPlantio.Text = valor.GetValueOrDefault().ToMetros();

                if (!areaTalhaoClick)
                    AreaCultivavel = valor.GetValueOrDefault();
            }
        }

        /// <summary>
        /// With a plan selected, the bound is the plan's area minus the area already used plus the
        /// current planting. Example: 100 − 70 + 20 = 50. When usage reaches the plan area, for
        /// instance 110 used of 100, only the current 20 remains. This branch dereferences
        /// safraSelecionado and propriedadeSelecionado, so both must be set.
        /// </summary>
        private void AtualizaAreaPlantio(decimal valorDoPlantioAtual, bool areaTalhaoClick = false)
        {
            decimal areaCultivavelUtilizada = 0;
            decimal areaCultivavel = 0;
            if (this.planoCultivoSelecionado != null)
            {
                areaCultivavelUtilizada = plantioRep.findAreaCultivavelUtilizada(
                TipoPlantioColheita.Plantio,
                safraSelecionado.idSafra,
                safraSelecionado.descricao,
                IDParceiro,
                propriedadeSelecionado.idPropriedade,
                planoCultivoSelecionado.idPlanoPlantio, IDPlantio, planoCultivoSelecionado.idTalhao);

                areaCultivavel = planoCultivoSelecionado.area;

                if (areaCultivavel <= areaCultivavelUtilizada)
                {
                    SetMaxValorArea(valorDoPlantioAtual);
                    SetaAreaPlantio(maxValorArea, areaTalhaoClick);
                }
                else
                {
                    SetMaxValorArea(areaCultivavel - areaCultivavelUtilizada + valorDoPlantioAtual);
                    SetaAreaPlantio(maxValorArea, areaTalhaoClick);
                }

                // The cultivar follows the plan; a plan cultivar missing from the crop's list
                // leaves cultivarSelecionado null, and the text then stays empty.
                cultivarSelecionado = safraRep.findCultivaresDaCultura(safraSelecionado.idSafra, null, null, null).Where(s => s.idCultivar == planoCultivoSelecionado.idCultivar).FirstOrDefault();

                ovTXT_Cultivar.Text = cultivarSelecionado?.descricao;
            }
            else
            {
                // Without a plan or plot, the field shows AreaCultivavel unchanged; with a plot,
                // the rule recomputes the bound.
                if (talhaoFisicoSelecionado == null)
                {
                    ovTXT_AreaPlantio.Text = AreaCultivavel.ToString();
                }
                else
                    PreencheAreaPlantio(valorDoPlantioAtual, areaTalhaoClick);
            }

            // Runs in every case and, for a new planting, may cap or clear the area just set.
            AtualizaVariaveisDoPlanoSafra();
        }

        private void AtualizaAreaPlano()
        {
            // The plan area is taken from the rules for the harvest, property and partner.
            this.ovTXT_AreaPlano.Text = RegraPlantio.AtualizaAreaPlano(
                this.safraSelecionado,
                this.propriedadeSelecionado,
                this.IDParceiro
            );

            // A nonzero plan area no larger than the bound replaces the area and becomes the new
            // bound. Example: a bound of 100 and a plan of 80 set both to 80. A plan of 120
            // changes nothing.
            if (this.maxValorArea >= this.ovTXT_AreaPlano.Text.ToDecimal() && this.ovTXT_AreaPlano.Text.ToDecimal() != 0)
            {
                this.ovTXT_AreaPlantio.Text = this.ovTXT_AreaPlano.Text;
                this.SetMaxValorArea(this.ovTXT_AreaPlano.Text.ToDecimal().Value);
            }
        }

        /// <summary>
        /// An empty field is rewritten as "0" in the form itself. The checks run only when the
        /// property field is required: the area must be above 0 and not above maxValorArea, and
        /// each message gets the typed text and the bound.
        /// </summary>
        private bool ValidaAreaPlantio()
        {
            decimal? areaPlanoMax = maxValorArea;
            this.ovTXT_AreaPlantio.Text = string.IsNullOrEmpty(this.ovTXT_AreaPlantio.Text) ? "0" : this.ovTXT_AreaPlantio.Text;

            decimal? areaPlantio = this.ovTXT_AreaPlantio.Text.ToDecimal();

            if (ovTXT_Propriedade.attr_isRequired)
            {
                if (areaPlantio.Value <= 0)
                {
                    DCUtils.MostraMensagem(String.Empty, String.Format(GetString(Resource.String.Message_AreaPlantioInvalida), this.ovTXT_AreaPlantio.Text, maxValorArea), DCMessagePosition.Bottom);
                    return false;
                }
                if (areaPlantio.Value > areaPlanoMax.Value)
                {
                    DCUtils.MostraMensagem(String.Empty, String.Format(GetString(Resource.String.Message_AreaPlantioExcedida), this.ovTXT_AreaPlantio.Text, maxValorArea), DCMessagePosition.Bottom);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// When the start date is after the end date, it shows a message and returns false at once,
        /// without rebuilding the form. An end date without a start makes the start required and
        /// returns false; otherwise the start is not required.
        /// </summary>
        private bool ValidaData()
        {
            bool valido = true;

            if (ovTXT_DataInicial.Text.ParseDateTime().HasValue)
            {
                if (ovTXT_DataFinal.Text.ParseDateTime().HasValue)
                {
                    if (ovTXT_DataInicial.Text.ParseDateTime().Value > ovTXT_DataFinal.Text.ParseDateTime().Value)
                    {
                        DCUtils.MostraMensagem(String.Empty, Resource.String.Message_DataInvalida, DCMessagePosition.Bottom);

                        return false;
                    }
                }
            }

            if (!ovTXT_DataInicial.Text.ParseDateTime().HasValue && ovTXT_DataFinal.Text.ParseDateTime().HasValue)
            {
                valido = false;
                ovTXT_DataInicial.attr_isRequired = true;
            }

            else
                ovTXT_DataInicial.attr_isRequired = false;

            // The form elements and validation are rebuilt so the changed required flag on the
            // start date takes effect.
            FormElements = el.ItensMenu(ovTBL_Parent, false, false, false);
            fv.PrepareValidation(FormElements, this.SomenteLeitura, true);

            return valido;
        }
    }
}
