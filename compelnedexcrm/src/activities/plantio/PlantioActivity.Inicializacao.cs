/*
 * Fills the planting screen's fields and selectors when it opens, either from a saved planting or
 * as a new one. With an IDPlantio, it loads the record through RegraPlantio, copies its values,
 * units and linked plan, talhão, safra and nível tecnológico into the views, and decides which
 * selectors stay enabled. Without one, it takes the safra and propriedade held in MobileContext,
 * clears every field that depends on them and refreshes the derived values. SetMaxValorArea relies
 * on areaPlantioEdicao, which Inicializa sets before calling it. Both paths end by showing the
 * Irrigado and PossuiSeguro descriptions.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.activities;
using Java.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using com.pelnedex.crm.utils;
using Android.Webkit;
using static Android.Content.Res.Resources;

using static com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.regras.plantio;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.repository.plantiocolheitaplanosafra;
using CRM.Entidades.container;
using CRM.Entidades;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.planoplantio;
using com.pelnedex.crm.utils.componentes;
using Android.Text;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.DAO.SQLite;

namespace com.pelnedex.crm.activities.plantio
{
    public partial class PlantioActivity : CRMActivity
    {

        #region Inicializa

        /// <summary>
        /// Inicializa.
        /// </summary>
        private void Inicializa()
        {
            // A non-null IDPlantio means an existing planting is being edited; otherwise the
            // screen starts a new one from the context values.
            if (IDPlantio != null)
            {
                // The tuple is used as entity in Item1, success flag in Item2 and user message in
                // Item3.
                var retorno = RegraPlantio.FindPlantio(IDPlantio.Value);
                if (retorno.Item1 == null)
                {
                    // When the first lookup returns no entity, it is retried once with the extra
                    // argument set to true, and that result replaces the first one.
                    retorno = RegraPlantio.FindPlantio(IDPlantio.Value, true);
                }

                // The message is shown before the success flag is checked, so failures are
                // reported too.
                DCUtils.MostraMensagem(string.Empty, retorno.Item3, DCMessagePosition.Bottom);

                if (!retorno.Item2)
                {
                    // Returning here also skips the Irrigado and PossuiSeguro assignments at the
                    // end of the method.
                    return;
                }

                // Preenche com base no parametro idParceiro
                if (IDParceiro == 0 && retorno.Item1.idParceiro != null)
                {
                    // The record's partner is taken only when the caller passed 0. The insumo
                    // variables, talhão lookup and activity check below all use IDParceiro.
                    IDParceiro = retorno.Item1.idParceiro.Value;
                }

                // Preenche com base no parametro idAtendimento
                if (IDAtendimento == 0 && retorno.Item1.idAtendimento != null)
                {
                    // IDAtendimento is likewise filled only when it arrived as 0.
                    IDAtendimento = retorno.Item1.idAtendimento.Value;
                }

                // The plantio must be assigned before InformaAreaCultivavelDoProdutor runs. That
                // method is called again after this block, once the fields are filled.
                plantio = retorno.Item1;
                InformaAreaCultivavelDoProdutor();
                if (plantio != null)
                {
                    // A missing timestamp is shown as the default DateTime rather than left blank.
                    ovTXT_DataHoraUltimaAtualizacao.Text = GetUltimaAtualizacao(plantio.DataHoraUltimaAtualizacao.HasValue ? plantio.DataHoraUltimaAtualizacao.Value : new DateTime());

                    ovTXT_Safra.Text = plantio.safra_descricao;

                    // OBSERVAÇÃO.
                    ovTXT_Observacao.Text = plantio.observacao;

                    // PROPRIEDADE.
                    if (plantio.idVinculoImobiliario != null)
                    {
                        ovTXT_Propriedade.Text = plantio.propriedade_descricao;

                        // PLANO DE CULTIVO.
                        if (plantio.idPlanoCultivo != null)
                        {
                            // Loads the plans stored for this safra and property.
                            var listPlanoCulltivo = planoPlantioRep.findPlanosDePlantio(plantio.idSafra, plantio.idVinculoImobiliario.Value);

                            if (RegraAtendimento.atendimento.listPlanoPlantio != null)
                            {
                                // The atendimento's in-memory plans come first in Union, and
                                // GroupBy keeps the first item per idPlanoPlantio. Example:
                                // atendimento has plan 7 and the repository has plans 7 and 9,
                                // giving the atendimento's 7 plus the repository's 9. Union alone
                                // would keep both 7s when they are different objects.
                                listPlanoCulltivo = RegraAtendimento.atendimento.listPlanoPlantio.Union(listPlanoCulltivo).GroupBy(s => s.idPlanoPlantio).Select(s => s.FirstOrDefault()).ToList();
                            }

                            // The plan must match the planting on safra, property and plan id
                            // together; any mismatch leaves it null.
                            planoCultivoSelecionado = listPlanoCulltivo.FirstOrDefault(s =>
                                    s.idSafra == plantio.idSafra
                                    && s.idVinculoImobiliario == plantio.idVinculoImobiliario.Value
                                    && s.idPlanoPlantio == plantio.idPlanoCultivo.Value
                            );

                            if (planoCultivoSelecionado != null)
                            {
                                ovTXT_PlanoCultivo.Text = planoCultivoSelecionado.talhao_descricao;
                                // With a plan selected the talhão field is locked. The talhão
                                // branch further down does the reverse for the plan field.
                                ovTXT_AreaTalhao.Enabled = false;
                            }
                            else
                            {
                                ovTXT_AreaTalhao.Enabled = true;
                            }
                        }
                    }

                    // -1 stands for an absent propriedade or vínculo in the repository query.
                    var idPropriedade = plantio.idPropriedade != null ? plantio.idPropriedade.GetValueOrDefault() : -1;
                    var RegistroInternoPropriedade = plantio.idVinculoImobiliario != null ? plantio.idVinculoImobiliario.GetValueOrDefault() : -1;

                    // The plan id also falls back to -1. The result may be null, which is checked
                    // before use.
                    var variaveisParaPlanoInsumo = PlantioColheitaPlanoSafraRepository.Instance.findVariaveisParaPlanoInsumo(
                                        TipoPlantioColheita.PLANTIO,
                                        IDParceiro,
                                        plantio.idSafra,
                                        idPropriedade,
                                        RegistroInternoPropriedade,
                                        plantio.idPlanoCultivo != null ? plantio.idPlanoCultivo.Value : -1);

                    // areaPlantioEdicao keeps the area loaded from the record, 0 when null, so
                    // SetMaxValorArea can add it to the limit.
                    SetaAreaPlantio(plantio.area);
                    areaPlantioEdicao = plantio.area.GetValueOrDefault();
                    if (variaveisParaPlanoInsumo != null)
                        ovTXT_AreaPlano.Text = variaveisParaPlanoInsumo.areaPlano.ToMetros();

                    // NIVEL TECNOLOGICO.
                    if (plantio.idNivelTecnologico != null)
                    {
                        // The stored description is used first; the group's list is searched only
                        // when it is empty.
                        if (!string.IsNullOrEmpty(plantio.nivelTecnologico_descricao))
                        {
                            ovTXT_NivelTecnologico.Text = plantio.nivelTecnologico_descricao;
                        }
                        else
                        {
                            // When no entry matches the id, the field keeps its previous text.
                            var nivelTecnologico = safraRep.findNivelTecnologicoDoGrupo(false)
                                .Where(o => o.idNivelTecnologico == plantio.idNivelTecnologico.Value)
                                .FirstOrDefault();

                            if (nivelTecnologico != null)
                            {
                                ovTXT_NivelTecnologico.Text = nivelTecnologico.descricao;
                            }
                        }
                    }

                    // POTENCIAL COMPRA.
                    if (plantio.potencialCompra != null)
                        ovTXT_PotencialDeCompra.Text = string.Format(configMonetaria, "{0:C}", plantio.potencialCompra.Value);

                    // PRODUTIVIDADE PREVISTA.
                    if (plantio.produtividadePrevista != null)
                        ovTXT_ProdutividadePrevista.Text = plantio.produtividadePrevista.Value.ToNumero(2);

                    // CULTIVAR
                    if (plantio.idVariedade != null)
                    {
                        // The description is shown only when a variety id is set.
                        ovTXT_Cultivar.Text = plantio.variedade_descricao;
                    }

                    // TIPO PLANTIO
                    ovTXT_TipoPlantio.Text = plantio.tipoPlantio_descricao;

                    // DATEINICIAL
                    ovTXT_DataInicial.Text = plantio.dataInicial?.ToShortDateString();

                    // DATEFINAL
                    ovTXT_DataFinal.Text = plantio.dataFinal?.ToShortDateString();

                    // DATEPREVISAO
                    ovTXT_PrevisaoColheita.Text = plantio.PrevisaoColheita?.ToShortDateString();

                    // LABEL'S
                    ovLBL_AreaPlano.Text = GetString(Resource.String.label_area_plano_plantio).Replace("MEDIDA_AREA", plantio.unidademedidaarea_descricao);
                    // Labels hold placeholders MEDIDA_AREA and MEDIDA_PRODUTIVIDADE that are
                    // replaced by the record's unit descriptions. A null description removes the
                    // placeholder.
                    ovLBL_AreaPlantio.Text = GetString(Resource.String.label_area_plantio).Replace("MEDIDA_AREA", plantio.unidademedidaarea_descricao);
                    ovLBL_PotencialDeCompra.Text = GetString(Resource.String.label_potencial_de_compra_plantio).Replace("MEDIDA_AREA", plantio.unidademedidaarea_descricao);
                    // This label carries both placeholders, production unit and area unit.
                    ovLBL_ProdutividadePrevista.Text = GetString(Resource.String.label_produtividade_prevista_plantio).Replace("MEDIDA_PRODUTIVIDADE", plantio.unidademedidaprod_descricao).Replace("MEDIDA_AREA", plantio.unidademedidaarea_descricao);
                    ovLBL_Producao.Text = GetString(Resource.String.label_producao_plantio).Replace("MEDIDA_PRODUTIVIDADE", plantio.unidademedidaprod_descricao);

                    if (plantio.IDTalhaoFisico != null)
                    {
                        // Reads idVinculoImobiliario.Value and the returned Nome directly, so a
                        // talhão id is expected to come with a property and a matching talhão
                        // record.
                        var nomeTalhao = PlantioColheitaRepository.Instance.findGetTalhaoAreaPlantio(
                            IDParceiro,
                            plantio.idVinculoImobiliario.Value,
                            plantio.IDTalhaoFisico.Value
                        ).Nome;

                        ovTXT_AreaTalhao.Text = nomeTalhao;
                        // The resolved name is also written back onto the entity.
                        plantio.TalhaoFisico_Descricao = nomeTalhao;
                        // With a physical talhão set, the plan selector is locked, mirroring the
                        // plan case above.
                        ovTXT_PlanoCultivo.Enabled = false;
                    }
                    else
                    {
                        ovTXT_PlanoCultivo.Enabled = true;
                    }

                    // Complement data is loaded only when the record references one.
                    if (plantio.IDPlantioColheitaComplemento != null)
                    {
                        PreenchePlantioColheitaComplemento();
                    }

                    // safraSelecionado is dereferenced just below, so the record's safra is
                    // expected to exist.
                    safraSelecionado = safraRep.GetPorID(plantio.idSafra);

                    if (plantio.idPlantio != null)
                    {

                        // Decêndio fields depend on the safra's culture and are set up only when
                        // both a saved planting id and a culture exist.
                        if (safraSelecionado.idCultura != null)
                        {
                            AjustaCamposDecendio(safraSelecionado.idCultura.Value);
                            PreencheDecendios();
                        }

                    }

                    // Selectors are initialised from the record before production is recalculated.
                    InicializaSeletores(plantio);
                    AtualizaProducao();

                    // Define o valor maximo da área do plantio.
                    var MaxValorArea = RegraPlantio.PreencheAreaPlantio(planoCultivoSelecionado, propriedadeSelecionado, safraSelecionado, IDParceiro, IDPlantio, AreaCultivavel.ToString(), ovTXT_AreaPlantio.Text, talhaoFisicoSelecionado);

                    // In edit mode the record's own area is added to this value.
                    SetMaxValorArea(MaxValorArea);

                    //Verifica se o plantio possui atividades vinculadas, caso sim, bloqueia alterações nos combos
                    var plantioColheitaBO = new PlantioColheitaBO(null, null);
                    // This result overrides the enable states set earlier for plan, talhão and
                    // cultivar. With activities all three are locked; without, all three are
                    // enabled, replacing the plan/talhão exclusion above.
                    if (plantioColheitaBO.VerificarSeExisteAtividadesDoPlantio(IDParceiro, plantio.idSafra, RegistroInternoPropriedade))
                    {
                        ovTXT_PlanoCultivo.Enabled = false;
                        ovTXT_AreaTalhao.Enabled = false;
                        ovTXT_Cultivar.Enabled = false;   
                    }
                    else
                    {
                        ovTXT_PlanoCultivo.Enabled = true;
                        ovTXT_AreaTalhao.Enabled = true;
                        ovTXT_Cultivar.Enabled = true;
                    }
                    // Safra and property cannot be changed on an existing planting.
                    ovTXT_Safra.Enabled = false;
                    ovTXT_Propriedade.Enabled = false;

                    ovTXT_AreaPlano.Text = RegraPlantio.AtualizaAreaPlano(safraSelecionado, propriedadeSelecionado, IDParceiro);
                }
                // Runs even when plantio is null, after any changes made in the block above.
                InformaAreaCultivavelDoProdutor();
                // LABEL's
                AjustarLabels();
            }
            else
            {
                // A new planting has no entity until it is saved.
                plantio = null;

                ovTXT_DataHoraUltimaAtualizacao.Text = GetUltimaAtualizacao(new DateTime());

                // SAFRA
                if (MobileContext.Instance.getRowSafra() != null)
                {
                    // The safra list is loaded only when it is null or empty, so an already loaded
                    // list is reused.
                    if ((listSelectorSafra ?? new List<Safra>()).Count == 0)
                    {
                        listSelectorSafra = safraRep.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial());
                    }

                    // The context safra is applied only if it belongs to the company group's list.
                    if (listSelectorSafra.Any(x => x.idSafra == ((Safra)MobileContext.Instance.getRowSafra()).idSafra))
                    {
                        safraSelecionado = listSelectorSafra.Where(s => s.idSafra == ((Safra)MobileContext.Instance.getRowSafra()).idSafra).FirstOrDefault();
                        ovTXT_Safra.Text = safraSelecionado.descricao;

                        #region Normalizar campos após alterar safra

                        // Changing safra makes every dependent choice invalid, so plan, cultivar,
                        // tipo de plantio, property, talhão, stand, estádio and the numeric fields
                        // are cleared.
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
                        ovTXT_Propriedade.Text = null;
                        ListSeletorAreaTalhao = null;
                        ovTXT_AreaTalhao.Text = null;
                        listSeletorStand = null;
                        ovTXT_Stand.Text = null;
                        ovTXT_DataSemeadura.Text = null;
                        listSeletorEstadio = null;
                        ovTXT_EstadioFenologico.Text = null;

                        ovTXT_SementesPorMetro.Text = null;
                        ovTXT_PlantasPorMetro.Text = null;
                        ovTXT_Espacamento.Text = null;

                        ovTXT_Irrigado.Text = null;
                        ovTXT_PossuiSeguro.Text = null;

                        // Cultivable area restarts at 0 until a property is chosen.
                        AreaCultivavel = 0;

                        ovTXT_AreaPlantio.Text = null;

                        #endregion

                        // After clearing, the default tipo de plantio, packages, area and
                        // plan-safra variables are reloaded and the unit titles are refreshed.
                        CarregaTipoPlantioPadrao();
                        AtualizaPacotes();
                        PreencheAreaPlantio();
                        AtualizaVariaveisDoPlanoSafra();
                        ValidaUnidadeDeMedida();
                        AtualizaTitulosUnidadeMedida();
                    }
                }

                // PROPRIEDADE
                if (MobileContext.Instance.getRowPropriedade() != null)
                {
                    // Properties are loaded for the current partner only when the list is null or
                    // empty.
                    if ((listSelectorPropriedade ?? new List<VinculoImobiliario>()).Count == 0)
                    {
                        listSelectorPropriedade = vinculoImobiliarioRep.FindPropriedadesParceiro(IDParceiro, true);
                    }

                    // The context property is applied only if the partner has it.
                    if (listSelectorPropriedade.Any(x => x.idVinculoImobiliario == ((VinculoImobiliario)MobileContext.Instance.getRowPropriedade()).idVinculoImobiliario))
                    {
                        propriedadeSelecionado = listSelectorPropriedade.Where(s => s.idVinculoImobiliario == ((VinculoImobiliario)MobileContext.Instance.getRowPropriedade()).idVinculoImobiliario).FirstOrDefault();
                        ovTXT_Propriedade.Text = propriedadeSelecionado.propriedade_descricao;
                        ovTXT_Propriedade.Enabled = true;

                        #region Normalizar campos após alterar propriedade

                        // Property change clears plan, cultivar, talhão, stand and estádio, but
                        // keeps tipo de plantio and the irrigation and insurance fields.
                        listSelectorPlanoCultivo = null;
                        planoCultivoSelecionado = null;

                        listSelectorPlanoCultivo = null;
                        ovTXT_PlanoCultivo.Text = null;

                        listSelectorCultivar = null;
                        cultivarSelecionado = null;
                        ovTXT_Cultivar.Text = null;

                        ListSeletorAreaTalhao = null;
                        talhaoFisicoSelecionado = null;
                        ovTXT_AreaTalhao.Text = null;

                        listSeletorStand = null;
                        standSelecionado = null;
                        ovTXT_Stand.Text = null;
                        ovTXT_DataSemeadura.Text = null;
                        listSeletorEstadio = null;
                        estadioSelecionado = null;
                        ovTXT_EstadioFenologico.Text = null;

                        ovTXT_SementesPorMetro.Text = null;
                        ovTXT_PlantasPorMetro.Text = null;
                        ovTXT_Espacamento.Text = null;

                        // The plan area is recalculated before the planting area is refilled.
                        AtualizaAreaPlano();
                        PreencheAreaPlantio();

                        #endregion
                    }
                }
                // -1 means no follow-up activity flow; any other value lets the flow control the
                // planting.
                if (IDFluxoDeAtividadeAcompanhamento != -1)
                {
                    ControlaPlantioPorFluxoDeAtividade();
                }
            }

            // Runs on both paths, so the Irrigado and PossuiSeguro selections must already be set.
            ovTXT_Irrigado.Text = IrrigadoSelecionado.Descricao;
            ovTXT_PossuiSeguro.Text = PossuiSeguroSelecionado.Descricao;
        }

        /// <summary>
        /// SetMaxValorArea.
        /// </summary>
        /// <param name="valor"></param>
        private void SetMaxValorArea(decimal valor)
        {
            // Example: a limit of 40 with a loaded area of 10 gives 50 when editing and 40 for a
            // new planting.
            if (IDPlantio != null)
                maxValorArea = valor + areaPlantioEdicao;
            else
                maxValorArea = valor;
        }

        #endregion

    }
}
