/*
 * Sets up the optional closing fields of a demonstration-field record on this activity screen:
 * planting, harvest and treatment-start dates, two productivity figures, a unit of measure, a
 * final result and a result note. InicializaCamposAdicionais reads the configurator held on
 * CampoDemonstrativoController, reloads its list of extra fields, and hides the section when that
 * list is empty. Each field the configurator defines is shown, relabelled, marked as required,
 * filled from the stored record, and enabled or disabled according to the record's status. The
 * method leaves two flags on the activity, ExisteCamposObrigatorioFechamento and
 * ExisteCamposObrigatorioFechamentoEditaveis, and stores the unit of measure and final result it
 * loads in UnidadeMedidaSelecionada and ResultadoFinalSelecionado.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using c = com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils;
using CRM;
using CRM.Entidades.enums;


namespace com.pelnedex.crm.activities.campodemonstrativo
{
    public partial class CampoDemonstrativoActivity : CRMActivity
    {

        #region  Métodos de CampoPersonalizado

        /// <summary>
        /// Carrega a tabela de configuração para verificar se os campos serão exibidos
        /// Se encontrar algum, carrega os componentes que serão exibidos
        /// </summary>
        private void InicializaCamposAdicionais()
        {
            //carrega configurações
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null)
            {
                // The extra-field list is fetched by the configurator's ID on every call. It is
                // then attached to the configurator, replacing whatever list the configurator held
                // before.
                var camposAdicionais = new ConfiguradorCampoDesmonstrativoCamposAdicionaisBO(null, null).GetListByIDConfiguradorCampoDemonstrativo(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.IDConfiguradorCampoDemonstrativo);
                CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.ListConfiguradorCampoDemonstrativoCamposAdicionais = camposAdicionais;
            }

            // When a configurator exists but lists no extra fields, the section is hidden and the
            // method stops before any flag is touched. In that case
            // ExisteCamposObrigatorioFechamento and ExisteCamposObrigatorioFechamentoEditaveis
            // keep the values they already had. With no configurator at all, execution goes on,
            // and every field block below is skipped by its null-conditional check.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo != null && CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.ListConfiguradorCampoDemonstrativoCamposAdicionais.Count == 0)
            {
                // Both the section heading and the view0 element are hidden, so no empty header
                // remains on screen.
                ovLBL_CamposAdicionais.Visibility = ViewStates.Gone;
                FindViewById<View>(Resource.Id.view0).Visibility = ViewStates.Gone;
                return;
            }

            // Reset here so that a value from an earlier call cannot carry over into the OR chain
            // built by the field blocks below.
            ExisteCamposObrigatorioFechamento = false;

            #region DataPlantio

            // The ?. operator makes this block do nothing when there is no configurator. A
            // non-null CampoAdicionalDataPlantio is what marks the field as configured. Rows for
            // unconfigured fields are never touched in this method, so they keep the visibility
            // set in the layout.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalDataPlantio != null)
            {
                ovTR_DataPlantio.Visibility = ViewStates.Visible;                
                // A field is editable while the record is a draft (Rascunho) or has been returned
                // (Devolvido). In the statuses ConfirmadoAprovador, Rejeitado and
                // AguardandoConfirmacao, it stays editable only when its own Obrigatoriedade is
                // Ambiente. Example: status Rejeitado with Obrigatoriedade Ambiente gives true;
                // the same status with Sempre gives false. This block stores the result in the
                // podeEditar field, while the later blocks use a local Condicao built with the
                // same rule.
                podeEditar = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                // Each field block below combines this flag with the earlier value. After the
                // method runs, it is true when any configured field is editable.
                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || podeEditar;

                // Sempre only ever turns the required flag on; no branch here sets it back to
                // false. A field with any other Obrigatoriedade therefore keeps the control's
                // existing setting.
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_DataPlantio.attr_isRequired = true;
                }

                // A null or empty NomenclaturaCampo keeps the label text from the layout;
                // otherwise the configured name replaces it.
                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.NomenclaturaCampo))
                {
                    ovLBL_DataPlantio.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataPlantio.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    // The nullable date is written as a two-digit day, a two-digit month and a
                    // four-digit year, separated by slashes. When the date has no value, the text
                    // box is left as it was.
                    if (CampoDemonstrativoController.CampoDemonstrativo.DataPlantio != null)
                        ovTXT_DataPlantio.Text = CampoDemonstrativoController.CampoDemonstrativo.DataPlantio.Value.ToString("dd/MM/yyyy");
                }
                // Enabling follows the status rule computed above. Touch focus is then switched
                // off, so tapping cannot start typing into the box, and its text comes only from
                // the stored date.
                ovTXT_DataPlantio.Enabled = podeEditar;
                ovTXT_DataPlantio.FocusableInTouchMode = false;
            }

            #endregion

            #region DataColheita

            // The harvest-date block follows the same pattern, driven by
            // CampoAdicionalDataColheita.
            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalDataColheita != null)
            {
                ovTR_DataColheita.Visibility = ViewStates.Visible;
                // The same editability rule is evaluated against this field's own Obrigatoriedade,
                // so two fields on one record can differ. For example, at status
                // AguardandoConfirmacao a DataColheita set to Ambiente is editable, while a
                // DataPlantio set to Sempre is not.
                bool Condicao = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || Condicao;

                // Required marking is independent of editability: a Sempre field at status
                // ConfirmadoAprovador is flagged as required but disabled.
                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_DataColheita.attr_isRequired = true;
                }

                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.NomenclaturaCampo))
                {
                    ovLBL_DataColheita.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataColheita.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    if (CampoDemonstrativoController.CampoDemonstrativo.DataColheita != null)
                        ovTXT_DataColheita.Text = CampoDemonstrativoController.CampoDemonstrativo.DataColheita.Value.ToString("dd/MM/yyyy");
                }
                // Like the planting date, this box is enabled only under Condicao and cannot be
                // typed into through touch focus.
                ovTXT_DataColheita.Enabled = Condicao;
                ovTXT_DataColheita.FocusableInTouchMode = false;
            }

            #endregion

            #region DataInicioTratamento

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalDataInicioTratamento != null)
            {
                ovTR_DataInicioTratamento.Visibility = ViewStates.Visible;
                // The per-field rule is repeated for the treatment start date, and its result
                // feeds the shared OR at the next step.
                bool Condicao = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || Condicao;

                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_DataInicioTratamento.attr_isRequired = true;
                }

                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.NomenclaturaCampo))
                {
                    ovLBL_DataInicioTratamento.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalDataInicioTratamento.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    // The date is copied only when present, in the same day/month/year text form
                    // as the other dates.
                    if (CampoDemonstrativoController.CampoDemonstrativo.DataInicioTratamento != null)
                        ovTXT_DataInicioTratamento.Text = CampoDemonstrativoController.CampoDemonstrativo.DataInicioTratamento.Value.ToString("dd/MM/yyyy");
                }
                // This box is read-only to touch typing, like the other two date boxes.
                ovTXT_DataInicioTratamento.Enabled = Condicao;
                ovTXT_DataInicioTratamento.FocusableInTouchMode = false;
            }

            #endregion

            #region ProdutividadeProdutos

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalProdutividadeProdutos != null)
            {
                ovTR_ProdutividadeProdutos.Visibility = ViewStates.Visible;

                // Both productivity figures are editable under the same status rule, each checked
                // against its own Obrigatoriedade.
                bool Condicao = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || Condicao;

                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_ProdutividadeProdutos.attr_isRequired = true;
                }

                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos.NomenclaturaCampo))
                {
                    ovLBL_ProdutividadeProdutos.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeProdutos.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    // The decimal is turned into text with ToNumero(2); a null value leaves the
                    // box untouched.
                    if (CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeProdutos != null)
                        ovTXT_ProdutividadeProdutos.Text = CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeProdutos.Value.ToNumero(2);
                }
                // Unlike the date fields, touch focus is not switched off here, so this box
                // accepts typed input whenever it is enabled.
                ovTXT_ProdutividadeProdutos.Enabled = Condicao;
            }

            #endregion

            #region ProdutividadeConcorrente

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalProdutividadeConcorrente != null)
            {
                ovTR_ProdutividadeConcorrente.Visibility = ViewStates.Visible;

                // The competitor productivity field is handled exactly like the product
                // productivity field above, using its own configurator entry.
                bool Condicao = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || Condicao;

                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_ProdutividadeConcorrente.attr_isRequired = true;
                }

                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente.NomenclaturaCampo))
                {
                    ovLBL_ProdutividadeConcorrente.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalProdutividadeConcorrente.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    if (CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeConcorrente != null)
                        ovTXT_ProdutividadeConcorrente.Text = CampoDemonstrativoController.CampoDemonstrativo.ProdutividadeConcorrente.Value.ToNumero(2);
                }
                // As with the other figure, focus settings are left alone, so the box can be typed
                // into when enabled.
                ovTXT_ProdutividadeConcorrente.Enabled = Condicao;
            }

            #endregion

            #region Unidade de Medida

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalUnidadeMedida != null)
            {
                ovTR_UnidadeMedida.Visibility = ViewStates.Visible;

                // The unit of measure follows the same editability rule. Its value, however, is an
                // entity looked up by ID rather than text stored on the record.
                bool Condicao = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || Condicao;

                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_UnidadeMedida.attr_isRequired = true;
                }

                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.NomenclaturaCampo))
                {
                    ovLBL_UnidadeMedida.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalUnidadeMedida.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    if (CampoDemonstrativoController.CampoDemonstrativo.IDUnidadeMedida != null)
                    {
                        // The unit is looked up by its stored ID through UnidadeDeMedidaBO and
                        // kept in UnidadeMedidaSelecionada. The activity thus holds the whole
                        // entity, while the box shows only its Descricao. When the record has no
                        // unit ID, UnidadeMedidaSelecionada is not assigned by this method.
                        UnidadeMedidaSelecionada = new UnidadeDeMedidaBO(null, null).Get(CampoDemonstrativoController.CampoDemonstrativo.IDUnidadeMedida.Value);
                        ovTXT_UnidadeMedida.Text = UnidadeMedidaSelecionada.Descricao;
                    }
                }

                ovTXT_UnidadeMedida.Enabled = Condicao;
                // Focusable is turned off entirely, not just in touch mode. The box therefore
                // shows the chosen unit but never takes focus or keyboard input.
                ovTXT_UnidadeMedida.Focusable = false;
            }

            #endregion

            #region Resultado Final

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalResultadoFinal != null)
            {
                ovTR_ResultadoFinal.Visibility = ViewStates.Visible;

                // The final-result field uses the same per-field status rule as the fields above.
                bool Condicao = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || Condicao;

                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_ResultadoFinal.attr_isRequired = true;
                }

                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.NomenclaturaCampo))
                {
                    ovLBL_ResultadoFinal.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalResultadoFinal.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    if (CampoDemonstrativoController.CampoDemonstrativo.ResultadoFinal != null)
                    {
                        // The stored enum value is copied into ResultadoFinalSelecionado and
                        // displayed through GetEnumDescription rather than by its raw name.
                        ResultadoFinalSelecionado = CampoDemonstrativoController.CampoDemonstrativo.ResultadoFinal.Value;
                        ovTXT_ResultadoFinal.Text = ResultadoFinalSelecionado.GetEnumDescription();
                    }
                }

                ovTXT_ResultadoFinal.Enabled = Condicao;
                // As with the unit of measure, the box cannot take focus and only displays the
                // selected result.
                ovTXT_ResultadoFinal.Focusable = false;
            }

            #endregion

            #region Observação do Resultado

            if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo?.CampoAdicionalObservacaoResultado != null)
            {
                ovTR_ObservacaoResultado.Visibility = ViewStates.Visible;

                // The result note repeats the same rule, evaluated against
                // CampoAdicionalObservacaoResultado.
                bool Condicao = CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rascunho
                        || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Devolvido
                        || (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Ambiente
                                && (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                                    || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao));

                ExisteCamposObrigatorioFechamento = ExisteCamposObrigatorioFechamento || Condicao;

                if (CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado.Obrigatoriedade == ConfiguradorCampoDemonstrativoObrigatoriedade.Sempre)
                {
                    ovTXT_ObservacaoResultado.attr_isRequired = true;
                }

                if (!String.IsNullOrEmpty(CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado.NomenclaturaCampo))
                {
                    ovLBL_ObservacaoResultado.Text = CampoDemonstrativoController.ConfiguradorCampoDemonstrativo.CampoAdicionalObservacaoResultado.NomenclaturaCampo;
                }

                if (CampoDemonstrativoController.CampoDemonstrativo != null)
                {
                    // The note is copied only when it is non-empty, so a null or empty note leaves
                    // the box's existing text in place.
                    if (!String.IsNullOrEmpty(CampoDemonstrativoController.CampoDemonstrativo.ObservacaoResultado))
                    {
                        ovTXT_ObservacaoResultado.Text = CampoDemonstrativoController.CampoDemonstrativo.ObservacaoResultado;
                    }
                }

                // The note box keeps its focus settings, so it can be typed into directly whenever
                // Condicao enabled it.
                ovTXT_ObservacaoResultado.Enabled = Condicao;
            }

            #endregion
            
            // This flag is true only when the record is in one of the three later statuses and at
            // least one configured field came out editable. In those statuses, that can only
            // happen through a field whose Obrigatoriedade is Ambiente. Examples: at Rascunho with
            // fields configured, ExisteCamposObrigatorioFechamento is true but this flag is false.
            // At Rejeitado with only Sempre fields, both flags are false. At Rejeitado with one
            // Ambiente field, both are true.
            ExisteCamposObrigatorioFechamentoEditaveis = 
                (CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.ConfirmadoAprovador
                || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.Rejeitado
                || CampoDemonstrativoController.CampoDemonstrativo.Situacao == CampoDemonstrativoStatus.AguardandoConfirmacao)
                && ExisteCamposObrigatorioFechamento;
        }

        #endregion
    }
}
