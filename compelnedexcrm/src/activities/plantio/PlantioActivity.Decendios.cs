/*
 * Manages the decendio rows of the planting screen, along with back navigation and the check for
 * an existing activity flow. AjustaCamposDecendio reads the configuration and rebuilds
 * ConfiguradorPlantioDecendioList. It then shows up to three rows and stores each row's
 * configurator id in its text field's Tag. PreencheDecendios and
 * BuscaDecendiosPorSafraEPropriedade fill those fields, one from the saved records and the other
 * from records linked to a safra and property. AssociaValoresDecendios copies the field text back
 * into PlantioDecendioList by position. The rows, the two lists, plantio and
 * RegraAtendimento.atendimento are shared state, so AjustaCamposDecendio has to run before the
 * other decendio methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.agenda;
using com.pelnedex.crm.activities.fluxodeatividadeacompanhamento;
using com.pelnedex.crm.activities.menuprincipal;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.arquitetura.repository.atendimento;
using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.niveltecnologico;
using com.pelnedex.crm.domain.planoplantio;
using com.pelnedex.crm.domain.plantio;
using com.pelnedex.crm.domain.plantiocolheita;
using com.pelnedex.crm.domain.propriedade;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.tipoplantio;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using Java.IO;
using Java.Lang;
using Microcharts;
using SkiaSharp;
using Drarator.Commom;
using Refractored.Controls;
using CRM.Entidades.entidades;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.cm;
using CRM.Regras.exception;
using com.pelnedex.crm.arquitetura.regras.plantio;
using CRM.Regras.regras;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using SignaturePad;
using CRM.Entidades.enums;
using CRM.Entidades;
using Android.Runtime;
using com;
using com.pelnedex;
using Object = Java.Lang.Object;
using Android.Views.InputMethods;

namespace com.pelnedex.crm.activities.plantio
{
    public partial class PlantioActivity : CRMActivity
    {
        /// <summary>
        /// Back has three outcomes. With the flow flag set, it goes to the main menu. With a saved
        /// plantio (IDPlantio not null and not -1), it leaves only when ValidaImagem returns true.
        /// Otherwise it leaves directly. The static IDPlantio is cleared only on the paths that
        /// actually leave.
        /// </summary>
        public override void OnBackPressed()
        {
            if (FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo)
            {

                Intent it = new Intent(Android.App.Application.Context, typeof(MenuPrincipalActivity));
                // The flag is reset before the main menu opens, so later back presses on this
                // screen take the normal path again.
                FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                DroidUtils.AbreActivity(it, 0, null);
            } else
            {
                if (PlantioActivity.IDPlantio != null && PlantioActivity.IDPlantio != -1)
                {
                    if (ValidaImagem())
                    {
                        PlantioActivity.IDPlantio = null;
                        base.OnBackPressed();                                              
                    }
                } else
                {
                    PlantioActivity.IDPlantio = null;
                    base.OnBackPressed();                   
                }                
            }            
        }

        /// <summary>
        /// Returns true only when PLANTIO_EXIBICAO_DECENDIO is "1" and at least one decendio is
        /// left to show. A missing setting counts as "0". In that case the rows, tags and list are
        /// not touched and the result is false.
        /// </summary>
        private bool AjustaCamposDecendio(long IDCultura)
        {
            Configuracao configuracao = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.PLANTIO_EXIBICAO_DECENDIO);
            string Valor = configuracao?.Valor;
            if (Valor == null)
            {
                Valor = "0";
            }

            if (Valor == "1")
            {
                // Replaces the list with the entries chosen from the current list, the start date
                // of the current atendimento and the given culture.
                ConfiguradorPlantioDecendioList = new ConfiguradorPlantioDecendioBO().DefineDecendiosAExibir(ConfiguradorPlantioDecendioList,RegraAtendimento.atendimento.dataInicio, IDCultura);

                Configuracao configuracaoBloqueio = new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.PLANTIO_DECENDIOS_ANTERIORES_BLOQUEADOS);
                // A missing PLANTIO_DECENDIOS_ANTERIORES_BLOQUEADOS setting counts as blocking
                // enabled; only a stored value other than "1" turns it off.
                bool bloqueioAtivo = configuracaoBloqueio == null || configuracaoBloqueio.Valor == "1";

                // All three rows are hidden and their tags reset to 0 first, so rows from a
                // previous culture don't stay on screen. Rows beyond the list's count stay hidden.
                int i = 0;
                ovTXT_Decendio1.Tag = 0;
                ovTXT_Decendio2.Tag = 0;
                ovTXT_Decendio3.Tag = 0;
                ovTR_Decendio1.Visibility = ViewStates.Gone;
                ovTR_Decendio2.Visibility = ViewStates.Gone;
                ovTR_Decendio3.Visibility = ViewStates.Gone;
                // Entries map to rows by position. The first three fill rows 1 to 3, and a fourth
                // or later entry is ignored.
                foreach (ConfiguradorPlantioDecendio ConfiguradorPlantioDecendio in ConfiguradorPlantioDecendioList)
                {
                    i++;
                    switch (i)
                    {
                        case 1:
                            ovTR_Decendio1.Visibility = ViewStates.Visible;
                            // The label is the description plus the end day formatted as "MMM dd"
                            // with the current culture, for example "Description - Mar 10".
                            ovLBL_Decendio1.Text = ConfiguradorPlantioDecendio.Descricao + " - " + ConfiguradorPlantioDecendio.DiaFinalizacao.ToString("MMM dd");
                            ovTXT_Decendio1.Tag = ConfiguradorPlantioDecendio.IdConfiguradorPlantioDecendio;
                            // The field is editable when blocking is off, or when the atendimento
                            // starts on or before the period's end day. With blocking on, a start
                            // of 15 Mar disables a period ending 10 Mar but enables one ending 20
                            // Mar.
                            ovTXT_Decendio1.Enabled = !bloqueioAtivo || RegraAtendimento.atendimento.dataInicio <= ConfiguradorPlantioDecendio.DiaFinalizacao;
                            break;
                        case 2:
                            ovTR_Decendio2.Visibility = ViewStates.Visible;
                            ovLBL_Decendio2.Text = ConfiguradorPlantioDecendio.Descricao + " - " + ConfiguradorPlantioDecendio.DiaFinalizacao.ToString("MMM dd");
                            ovTXT_Decendio2.Tag = ConfiguradorPlantioDecendio.IdConfiguradorPlantioDecendio;
                            ovTXT_Decendio2.Enabled = !bloqueioAtivo || RegraAtendimento.atendimento.dataInicio <= ConfiguradorPlantioDecendio.DiaFinalizacao;
                            break;
                        case 3:
                            ovTR_Decendio3.Visibility = ViewStates.Visible;
                            ovLBL_Decendio3.Text = ConfiguradorPlantioDecendio.Descricao + " - " + ConfiguradorPlantioDecendio.DiaFinalizacao.ToString("MMM dd");
                            ovTXT_Decendio3.Tag = ConfiguradorPlantioDecendio.IdConfiguradorPlantioDecendio;
                            ovTXT_Decendio3.Enabled = !bloqueioAtivo || RegraAtendimento.atendimento.dataInicio <= ConfiguradorPlantioDecendio.DiaFinalizacao;
                            break;
                        default:
                            break;
                    }
                }
                return ConfiguradorPlantioDecendioList.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// Loads the saved records for plantio.idPlantio. It writes each value into the field whose
        /// Tag equals the record's configurator id. Records that match no row are ignored, and
        /// fields with no matching record keep their current text.
        /// </summary>
        private void PreencheDecendios()
        {
            PlantioDecendioList = new PlantioDecendioBO().GetListaDecendiosPorPlantioColheita(System.Convert.ToInt64(plantio.idPlantio));
            int i = 0;
            foreach (PlantioDecendio PlantioDecendio in PlantioDecendioList)
            {
                i++;
                if (PlantioDecendio.IDConfiguradorPlantioDecendio == (long)ovTXT_Decendio1.Tag)
                    ovTXT_Decendio1.Text = PlantioDecendio.ValorDecendio;
                else if (PlantioDecendio.IDConfiguradorPlantioDecendio == (long)ovTXT_Decendio2.Tag)
                    ovTXT_Decendio2.Text = PlantioDecendio.ValorDecendio;
                else if (PlantioDecendio.IDConfiguradorPlantioDecendio == (long)ovTXT_Decendio3.Tag)
                    ovTXT_Decendio3.Text = PlantioDecendio.ValorDecendio;
            }
        }

        /// <summary>
        /// Pairs the i-th configurator with the i-th text field, the same positional order
        /// AjustaCamposDecendio used, so the list must not change between the two calls. An
        /// existing record for the configurator gets the field text, even when it is empty. A new
        /// record is added only for non-empty text.
        /// </summary>
        private void AssociaValoresDecendios()
        {
            int i = 0;
            foreach (ConfiguradorPlantioDecendio ConfiguradorPlantioDecendio in ConfiguradorPlantioDecendioList)
            {
                i++;
                string ValorcampoDecendio = "";
                switch (i)
                {
                    case 1:
                        ValorcampoDecendio = ovTXT_Decendio1.Text;
                        break;
                    case 2:
                        ValorcampoDecendio = ovTXT_Decendio2.Text;
                        break;
                    case 3:
                        ValorcampoDecendio = ovTXT_Decendio3.Text;
                        break;
                }

                // For a fourth or later configurator the value stays "", so an existing record for
                // it is set to empty and no record is added.
                if (PlantioDecendioList.Where(x => x.IDConfiguradorPlantioDecendio == ConfiguradorPlantioDecendio.IdConfiguradorPlantioDecendio).ToList().Count > 0)
                {
                    PlantioDecendioList.Where(x => x.IDConfiguradorPlantioDecendio == ConfiguradorPlantioDecendio.IdConfiguradorPlantioDecendio).ToList().FirstOrDefault().ValorDecendio = ValorcampoDecendio;
                }
                else if (ValorcampoDecendio != "")
                    PlantioDecendioList.Add(new PlantioDecendio() { IDPlantioDecendio = -1, IDPlantioColheita = plantio.idPlantio != null ? Convert.ToInt64(plantio.idPlantio) : -1, IDConfiguradorPlantioDecendio = ConfiguradorPlantioDecendio.IdConfiguradorPlantioDecendio, ValorDecendio = ValorcampoDecendio });
            }
        }

        /// <summary>
        /// Prefills the fields from decendio values already linked to the given safra and property.
        /// Nothing happens when the selected safra has no culture or AjustaCamposDecendio returns
        /// false, which includes the case where display is turned off.
        /// </summary>
        private void BuscaDecendiosPorSafraEPropriedade(long IDSafra, long IDPropriedade)
        {
            new ConfiguracoesBO().GetConfiguracao(DCConfiguracao.PLANTIO_EXIBICAO_DECENDIO, null);

            if (safraSelecionado.idCultura != null && AjustaCamposDecendio(safraSelecionado.idCultura.Value))
            {
                List<ConfiguradorPlantioDecendio> ListTempDecendioAExibir = new List<ConfiguradorPlantioDecendio>();
                ListTempDecendioAExibir = ConfiguradorPlantioDecendioList;
                if (ListTempDecendioAExibir.Count > 0)
                {
                    int i = 0;
                    foreach (ConfiguradorPlantioDecendio ConfiguradorPlantioDecendio in ListTempDecendioAExibir)
                    {
                        i++;
                        // Each shown configurator gets its own query. The first returned record's
                        // value fills the matching row, and the row is cleared when nothing comes
                        // back.
                        List<PlantioDecendio> lstPlantioDecendio = new PlantioDecendioBO().GetListDecendiosVinculados(IDSafra, IDPropriedade, ConfiguradorPlantioDecendio.IdConfiguradorPlantioDecendio);
                        if (lstPlantioDecendio != null && lstPlantioDecendio.Count > 0)
                        {
                            switch (i)
                            {
                                case 1:
                                    ovTXT_Decendio1.Text = lstPlantioDecendio.FirstOrDefault().ValorDecendio;
                                    break;
                                case 2:
                                    ovTXT_Decendio2.Text = lstPlantioDecendio.FirstOrDefault().ValorDecendio;
                                    break;
                                case 3:
                                    ovTXT_Decendio3.Text = lstPlantioDecendio.FirstOrDefault().ValorDecendio;
                                    break;
                            }
                        }
                        else
                        {
                            switch (i)
                            {
                                case 1:
                                    ovTXT_Decendio1.Text = "";
                                    break;
                                case 2:
                                    ovTXT_Decendio2.Text = "";
                                    break;
                                case 3:
                                    ovTXT_Decendio3.Text = "";
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for an activity flow for the safra, property link and optional physical plot. A
        /// confirmation is shown only when that flow has activities in the "PLANTIO" step. A
        /// RegraNegocioException is shown as a top message, and any other exception is rethrown.
        /// </summary>
        private void GetVerificaVinculoComFluxo(long IDSafra, long IDVinculoImobiliario, long? IDTalhaoFisico)
        {
            try
            {
                List<FluxoDeAtividadeEtapaAtividade> listActividades = new List<FluxoDeAtividadeEtapaAtividade>();
                string DescricaoDaEtapa = "PLANTIO";
                FluxoDeAtividadeAcompanhamento FluxoDeAtividadeAcompanhamento = new FluxoDeAtividadeAcompanhamentoBO().VerificaExistenciaFluxo(IDSafra, IDVinculoImobiliario, IDTalhaoFisico);
                if (FluxoDeAtividadeAcompanhamento != null)
                {
                    FluxoDeAtividadeEtapaAtividadeBO atividadeEtapaAtividadeDAO = new FluxoDeAtividadeEtapaAtividadeBO();
                    List<FluxoDeAtividadeEtapaAtividade> lstFluxoDeAtividadeEtapaAtividade = new FluxoDeAtividadeEtapaAtividadeBO().GetListaAtividadesPorFluxoDeAtividade(FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividade, DescricaoDaEtapa);
                    var countFluxoEtapa = lstFluxoDeAtividadeEtapaAtividade.Count();
                    // A flow with no activities in the step is treated as no flow, and the user is
                    // not asked anything.
                    if (countFluxoEtapa <= 0)
                        FluxoDeAtividadeAcompanhamento = null;
                    else
                    {

                        // Confirming opens the flow step screen with the flow-tracking id and the
                        // atendimento id. Declining clears the flag and closes this screen.
                        this.abreConfirmacao(Resource.Drawable.warning, Drarator.Commom.TZ.MSG_COMBINCAOJAEXISTE_FLUXO(nomenclaturaParceiro), (s1, e1) =>
                        {
                            Intent i = new Intent(this, typeof(FluxoDeAtividadeAcompanhamentoEtapaActivity));
                            i.PutExtra("IDFluxoDeAtividadeAcompanhamento", FluxoDeAtividadeAcompanhamento.IDFluxoDeAtividadeAcompanhamento);
                            i.PutExtra("IDAtendimento", RegraAtendimento.atendimento.idAtendimento);
                            // Sets the static flag read by OnBackPressed, so a later back press on
                            // this screen goes to the main menu instead.
                            FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = true;
                            if (RegraAtendimento.atendimento.novo)
                            {
                                // The atendimento is deleted only when it is marked new; an
                                // existing one is kept.
                                atendimentoDAO.Excluir(RegraAtendimento.atendimento.idAtendimento);
                            }
                            DroidUtils.AbreActivity(i, 0, null);
                        }, (s1, e1) =>
                        {
                            FluxoDeAtividadeAcompanhamentoController.LancamentoAvulsoParaOFluxo = false;
                            Finish();
                        });
                    }
                }
            }
            catch (System.Exception e)
            {
                if (e is RegraNegocioException)
                {
                    DCUtils.MostraMensagem(e.Message, DCMessagePosition.Topo);
                }
                else
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Both yes/no fields share OvTXT_SeletorSimNao_Click and are told apart by the field name
        /// passed as the last argument.
        /// </summary>
        private void OvTXT_Irrigado_Click(object s1, EventArgs e1)
        {
            OvTXT_SeletorSimNao_Click(s1, e1, "ovTXT_Irrigado");
        }

        private void OvTXT_PossuiSeguro_Click(object s1, EventArgs e1)
        {
            OvTXT_SeletorSimNao_Click(s1, e1, "ovTXT_PossuiSeguro");
        }

        /// <summary>
        /// Predicate that matches a plan to the current plantio on safra, property link and plan
        /// id, comparing the plan id with plantio.idPlanoCultivo. The plantio's
        /// idVinculoImobiliario and idPlanoCultivo must have values, or .Value throws
        /// InvalidOperationException.
        /// </summary>
        private bool PlanoPlantioDoPlantio(PlanoPlantio s)
        {
            return s.idSafra == plantio.idSafra
                       && s.idVinculoImobiliario == plantio.idVinculoImobiliario.Value
                       && s.idPlanoPlantio == plantio.idPlanoCultivo.Value;
        }

        /// <summary>
        /// Predicate that matches a technology level to the plantio's idNivelTecnologico. That id
        /// must have a value, or .Value throws InvalidOperationException.
        /// </summary>
        private bool NivelTecnologicoDoPlantio(NivelTecnologico o)
        {
            return o.idNivelTecnologico == this.plantio.idNivelTecnologico.Value;
        }
    }
}
