/*
 * Handles the choice of a payment condition on the sales-order screen and the auto-filling of
 * several order header fields. A tap on the payment-condition field checks the header selections,
 * builds a search container from them and opens a popup list. Picking an item triggers the rest:
 * it computes the condition's base date, shifts weekend dates, sets which base-date rows are shown
 * or editable, validates the date and reloads the plan items. Every helper reads or writes shared
 * fragment fields (pvCondicaoPagamento, localFaturamento, areadenegocio and others) and the order
 * held in PVPedidoController. The SelecionaPrimeiro methods clear their field, load its options
 * and select one only when exactly one option comes back.
 */
using Android.OS;
using Android.Views;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System.Linq;
using System;
using System.Collections.Generic;
using Java.Interop;
using CRM;
using CRM.Entidades;
using CRM.DAO;
using com.pelnedex.crm.domain.consulta;
using Android.Widget;
using Android.Content;
namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFragment : CRMFragment
    {
        /// <summary>
        /// Click handler for the payment-condition field. The sender must be the EditText, because
        /// the selected description is written back into it.
        /// </summary>
        private async void OvTXT_CondicaoPagamento_Click(object sender, EventArgs e)
        {
            // The progress dialog is shown before the checks and dismissed in the finally block,
            // so each early return below also closes it.
            TransparentProgressDialog tpd = new TransparentProgressDialog(activity, Resource.Drawable.refresh);
            try
            {
                tpd.Show();

                // Required header fields are checked in a fixed order: branch, billing location,
                // currency, negotiation type, then business area. Only the first missing one is
                // reported, and the popup is not opened.
                if (filialMovimento == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.CAMPOOBRIGATORIOSELECIONE, GetString(Resource.String.filial)), DCMessagePosition.Top);
                    return;
                }

                if (localFaturamento == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.CAMPOOBRIGATORIOSELECIONEO, GetString(Resource.String.localdefaturamento)), DCMessagePosition.Top);
                    return;
                }

                if (pvMoeda == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.CAMPOOBRIGATORIOSELECIONEO, GetString(Resource.String.moeda)), DCMessagePosition.Top);
                    return;
                }

                if (pvTipoDeNegociacao == null)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.CAMPOOBRIGATORIOSELECIONEO, GetString(Resource.String.tipodenegocio)), DCMessagePosition.Top);
                    return;
                }

                // The business area is required only when the general order configuration says the
                // order uses business areas (SIM).
                if (areadenegocio == null && ConfiguradorGeralDePedido.UtilizaPedidoAreadeNegocio == UTILIZA_PEDIDO_AREA_NEGOCIO.SIM)
                {
                    DCUtils.MostraMensagem(GetString(Resource.String.CAMPOOBRIGATORIOSELECIONE, GetString(Resource.String.areaDeNegocio)), DCMessagePosition.Top);
                    return;
                }

                // The delivery city stays null when no delivery location is chosen. The
                // destination state then falls back to the billing location below.
                CRM.Entidades.entidades.Cidade cidade = null;

                if (localEntrega != null)
                {
                    cidade = await new CRM.Regras.regras.CidadeBO().GetPorIDLocalAsync(localEntrega.IDLocal);

                }

                // The destination state is the delivery city's state if that city was found,
                // otherwise the billing location city's state, otherwise -1. For example, with no
                // delivery location and a billing city whose state id is 35, IDUFDestino is 35. A
                // missing harvest also becomes -1.
                CRM.Entidades.container.ContainerBuscaCondicaoPagamento containerBuscaCondicaoPagamento = new CRM.Entidades.container.ContainerBuscaCondicaoPagamento()
                {
                    IDUFDestino = cidade?.IDUnidadeFederativa ??
                                   (await new CRM.Regras.regras.CidadeBO().GetPorIDLocalAsync(localFaturamento.IDLocal))?.IDUnidadeFederativa ?? -1,
                    IDSafra = safra?.IDSafra ?? -1,
                    IDLocalFaturamento = localFaturamento.IDLocal,
                    Troca = pvTipoDeNegociacao.Troca,
                    IDMoeda = pvMoeda.IDPVMoeda,
                    IDFilialCadastro = filialMovimento.IDFilial,
                    IDAreadenegocio = null
                };

                // The area id is set only when an area is selected, so it stays null for orders
                // without one.
                if (areadenegocio != null)
                {
                    containerBuscaCondicaoPagamento.IDAreadenegocio = areadenegocio.idareadenegocio;
                }

                // The first list shown comes from the query for conditions currently in force in
                // the price table, run through DroidUtils.EditText with the tapped field.
                List<CRM.Entidades.entidades.PVCondicaoPagamento> listPVCondicaoPagamento = await DroidUtils.EditText(() =>
                           {
                               return new BuscaCondicaoPagamentoBO().BuscaCondicaoPagamentoVigenteNaTaPVTabelaPrecoAsync(containerBuscaCondicaoPagamento);
                           }, sender, true);

                // The popup gets three callbacks: item click, text search and cancel. The
                // container and list captured here are shared by the search callback.
                await activity.abreSeletorPopupLimitadoAsync(GetString(CRM.Entidades.Resource.String.Condicaodepagamento), listPVCondicaoPagamento, (View)sender, async delegate (object s1, AdapterView.ItemClickEventArgs e1)
                {

                    // The selection is stored in the fragment field before anything else, because
                    // ValidaDiaSemana and ControlaCamposCondicaoPagamentoEDataBaseVencimento both
                    // read pvCondicaoPagamento.
                    pvCondicaoPagamento = ObjectTypeHelper.Cast<CRM.Entidades.entidades.PVCondicaoPagamento>(e1.Parent.GetItemAtPosition(e1.Position));
                    ((EditText)sender).Text = pvCondicaoPagamento.Descricao;
                    DateTime? dataBaseCondicao = await PVPedidoBO.GetDataBaseCondicaoByIDPVCondicaoPagamento(pvCondicaoPagamento.IDPVCondicaoPagamento);
                    // For example, a base date on a Saturday becomes the following Monday (+2)
                    // when the condition's due rule moves dates to the next business day.
                    dataBaseCondicao = ValidaDiaSemana(dataBaseCondicao);
                    ovTXT_DataBaseVencimentoCondicao.Text = dataBaseCondicao?.ToShortDateString() ?? "";
                    // Visibility is set before the checks below, because they read the rows'
                    // Visibility that this call has just decided.
                    ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                    // Because && binds tighter than ||, this reads as (due-date field visible AND
                    // fixed-due-date type AND uses context due date) OR (fixed base-date modality
                    // AND days-by-date calculation). Either case locks the due date to the current
                    // context date.
                    if (ovTXT_DataBaseVencimento.Visibility == ViewStates.Visible &&
                        pvCondicaoPagamento.TipoCondicaoPagamento == PVTipoCondicaoPagamento.VencimentoFixo && pvCondicaoPagamento.UtilizaDataContextoVencimento ||
                        (pvCondicaoPagamento.DataBaseModalidadeEnum == ModalidadeDataBase.DataBaseFixa &&
                         pvCondicaoPagamento.TipoCalculoDiasEnum == TipoCalculoDias.DiasPorData))
                    {
                        ovTXT_DataBaseVencimento.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();
                        ovTXT_DataBaseVencimento.Enabled = false;
                    }
                    else
                    {
                        ovTXT_DataBaseVencimento.Enabled = true;
                    }
                    // verificar se a Condição tem a configuração de utiliza vencimento fixo.
                    if (pvCondicaoPagamento.UtilizaVencimentoFixo)
                    {
                        DateTime? DataVencimentoFixa = null;
                        DataVencimentoFixa = dataBaseCondicao;
                        ovTXT_DataBaseVencimento.Text = DataVencimentoFixa?.ToShortDateString() ?? "";
                        ovTXT_DataBaseVencimento.Enabled = false;

                    }

                    if (ovTXT_DataBaseVencimentoCondicao.Visibility == ViewStates.Visible &&
                       pvCondicaoPagamento.TipoCondicaoPagamento == PVTipoCondicaoPagamento.VencimentoFixo &&
                       pvCondicaoPagamento.UtilizaDataContextoVencimento)
                    {
                        ovTXT_DataBaseVencimentoCondicao.Enabled = false;
                    }

                    // Hidden rows have their text cleared, so a date left over from a previous
                    // condition is not kept.
                    if (ovTR_DataBaseVencimento.Visibility != ViewStates.Visible)
                    {
                        ovTXT_DataBaseVencimento.Text = null;
                    }
                    if (ovTR_DataBaseVencimentoDaCondicao.Visibility != ViewStates.Visible)
                    {
                        ovTXT_DataBaseVencimentoCondicao.Text = null;
                    }

                    try
                    {
                        // A null base date is passed as default(DateTime). A validation failure is
                        // only shown as a message; the required-field setup and plan-item reload
                        // still run.
                        await PVPedidoBO.ValidarDataBaseAsync(pvCondicaoPagamento.IDPVCondicaoPagamento, dataBaseCondicao ?? default(DateTime));
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                    }

                    RequiredoDataBaseVencimento();

                    // Items are reloaded with RemoverItens set to false, so the condition change
                    // keeps the items already on the order.
                    await CarregaItensPlanoSafraAsync(RemoverItens: false);
                }, async delegate (string nome)
                {
                    // The search callback writes the typed text into the shared container. It then
                    // queries with BuscaCondicaoPagamentoAsync instead of the in-force query used
                    // for the first list.
                    containerBuscaCondicaoPagamento.ILikeDescricao = nome;
                    try
                    {
                        listPVCondicaoPagamento = await new BuscaCondicaoPagamentoBO().BuscaCondicaoPagamentoAsync(containerBuscaCondicaoPagamento);
                    }
                    catch (Exception ex)
                    {
                        DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
                    }
                    // On a failed search the message is shown and the previous list, from the
                    // first load or the last good search, is returned.
                    return listPVCondicaoPagamento;
                }, null, delegate (object ev, DialogClickEventArgs ar)
                {
                    // Cancelling clears the selection, so the fields are recomputed through the
                    // no-condition branch.
                    pvCondicaoPagamento = null;
                    ControlaCamposCondicaoPagamentoEDataBaseVencimento();
                });
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Top);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Applies only when a date exists and the selected condition's rule is either
        /// next-business-day variant; otherwise the date comes back unchanged. Only weekends are
        /// shifted: Sunday +1 and Saturday +2, both to Monday.
        /// </summary>
        private DateTime? ValidaDiaSemana(DateTime? dataBaseCondicao)
        {
            if (dataBaseCondicao != null)
            {
                int diasAdicionadosDataBase = 0;
                if (pvCondicaoPagamento?.VencimentoDiasUteis == PVCondicaoVencimentoDiasUteis.VenceProximoDiaUtil ||
                    pvCondicaoPagamento?.VencimentoDiasUteis == PVCondicaoVencimentoDiasUteis.VenceProximoDiaUtilSeNaoFor)
                {
                    // The controller keeps the unshifted date and, below, the number of days
                    // added, so both stay available elsewhere on the order.
                    PVPedidoController.DataBaseSelecionada = dataBaseCondicao;

                    switch (dataBaseCondicao.Value.DayOfWeek)
                    {
                        case DayOfWeek.Sunday:
                            diasAdicionadosDataBase = diasAdicionadosDataBase + 1;
                            break;
                        case DayOfWeek.Saturday:
                            diasAdicionadosDataBase = diasAdicionadosDataBase + 2;
                            break;
                    }

                    PVPedidoController.DiasAdicionadosDataBase = diasAdicionadosDataBase;
                    dataBaseCondicao = dataBaseCondicao.Value.AddDays(diasAdicionadosDataBase);
                }
            }

            return dataBaseCondicao;
        }

        /// <summary>
        /// Sets which base-date rows are shown and which date fields are enabled, first from the
        /// selected condition's base-date modality and day-calculation type and then from the
        /// order's state.
        /// </summary>
        private void ControlaCamposCondicaoPagamentoEDataBaseVencimento()
        {
            bool pedidoPodeSerAlterado;
            if (pvCondicaoPagamento != null)
            {
                // For non-fixed modalities, manual shows only the due-date row and any other shows
                // only the condition base-date row. That field is editable only for the future
                // modality.
                if (pvCondicaoPagamento.DataBaseModalidadeEnum != ModalidadeDataBase.DataBaseFixa)
                {
                    ovTR_DataBaseVencimento.Visibility = pvCondicaoPagamento.DataBaseModalidadeEnum == ModalidadeDataBase.DataBaseManual ? ViewStates.Visible : ViewStates.Gone;
                    ovTR_DataBaseVencimentoDaCondicao.Visibility = pvCondicaoPagamento.DataBaseModalidadeEnum != ModalidadeDataBase.DataBaseManual ? ViewStates.Visible : ViewStates.Gone;
                    ovTXT_DataBaseVencimentoCondicao.Enabled = false;
                    if (pvCondicaoPagamento.DataBaseModalidadeEnum == ModalidadeDataBase.DataBaseFutura)
                    {
                        ovTXT_DataBaseVencimentoCondicao.Enabled = true;
                    }
                }
                else if (pvCondicaoPagamento.TipoCalculoDiasEnum != TipoCalculoDias.DataFixa &&
                                   pvCondicaoPagamento.TipoCalculoDiasEnum != TipoCalculoDias.DiasPorData)
                {
                    ovTR_DataBaseVencimento.Visibility = ViewStates.Gone;
                    ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Visible;

                    ovTXT_DataBaseVencimentoCondicao.Enabled = false;
                    if (pvCondicaoPagamento.TipoCalculoDiasEnum != TipoCalculoDias.DiasAPartirDaDataBase)
                        ovTXT_DataBaseVencimentoCondicao.Enabled = true;
                }
                else
                {
                    // The remaining fixed cases (fixed date or days-by-date) hide the condition's
                    // base date and show the due-date row. It is editable only while the order is
                    // new or sent.
                    ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Gone;
                    ovTXT_DataBaseVencimentoCondicao.Text = string.Empty;//Limpa DataBase da condição.
                    ovTR_DataBaseVencimento.Visibility = ViewStates.Visible;

                    if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Novo || PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Enviado)
                    {
                        ovTXT_DataBaseVencimento.Enabled = true;
                    }
                }
                // These checks run after the branches above and use the raw codes, so the due-date
                // row is hidden for modality codes 1, 2 or 3. It is also hidden for code 4 when
                // the day-calculation code is 3 or 4, whatever the branch chose.
                bool alterandoOcultarDataBase = false;
                if (pvCondicaoPagamento.DataBaseModalidade == 1 ||
                    pvCondicaoPagamento.DataBaseModalidade == 2 ||
                    pvCondicaoPagamento.DataBaseModalidade == 3)
                {
                    alterandoOcultarDataBase = true;
                }
                else if (pvCondicaoPagamento.DataBaseModalidade == 4)
                {
                    if ((int?)pvCondicaoPagamento.TipoCalculoDias == 3 ||
                        (int?)pvCondicaoPagamento.TipoCalculoDias == 4)
                        alterandoOcultarDataBase = true;
                }
                if (alterandoOcultarDataBase)
                    ovTR_DataBaseVencimento.Visibility = ViewStates.Gone;
            }
            else
            {
                // With no condition selected, a due date that parses as a date hides the condition
                // base-date row and clears its text.
                if (DCExtension.ParseDateTime(ovTXT_DataBaseVencimento.Text).HasValue)
                {
                    ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Gone;
                    ovTXT_DataBaseVencimentoCondicao.Text = string.Empty;//Limpa DataBase da condição.

                    // pvCondicaoPagamento is null in this branch, so the ?. yields null, which
                    // never equals DataBaseManual, and the condition text is cleared.
                    if (pvCondicaoPagamento?.DataBaseModalidadeEnum != ModalidadeDataBase.DataBaseManual)
                    {
                        ovTXT_CondicaoPagamento.Text = string.Empty;
                    }
                }
                else
                {
                    // With neither a condition nor a parseable due date, all three rows are shown.
                    // The due date is editable unless the order is finalized.
                    ovTR_CondicaoPagamento.Visibility = ViewStates.Visible;
                    ovTR_DataBaseVencimentoDaCondicao.Visibility = ViewStates.Visible;
                    ovTR_DataBaseVencimento.Visibility = ViewStates.Visible;

                    if (PVPedidoController.pvPedido.Situacao != PVPedidoSituacao.Finalizado)
                    {
                        ovTXT_DataBaseVencimento.Enabled = true;
                    }
                }
            }

            // These calls run last, so ControlaCamposCondicao's answer for each field decides its
            // final enabled state and replaces the settings above. The same value, the
            // item-existence lookup for the current order, is passed for all three fields.
            pedidoPodeSerAlterado = PVPedidoItemBO.GetExistsByPedidoSync(PVPedidoController.pvPedido.IDPVPedido);
            ovTXT_CondicaoPagamento.Enabled = ControlaCamposCondicao(nameof(PVPedidoController.pvPedido.IDPVCondicaoPagamento), pedidoPodeSerAlterado);
            ovTXT_DataBaseVencimento.Enabled = ControlaCamposCondicao(nameof(PVPedidoController.pvPedido.DataVencimento), pedidoPodeSerAlterado);
            ovTXT_DataBaseVencimentoCondicao.Enabled = ControlaCamposCondicao(nameof(PVPedidoController.pvPedido.DataBaseCondicao), pedidoPodeSerAlterado);
        }

        /// <summary>
        /// The service type is reloaded only when the order has no service id or no type is
        /// selected yet. A single active type is picked automatically.
        /// </summary>
        private async void OvTXT_TipoDeAtendimento_SelecionaPrimeiro()
        {
            if (PVPedidoController.pvPedido.IDServicoAtendimento == null || tipoAtendimento == null)
            {
                tipoAtendimento = null;
                ovTXT_TipoDeAtendimento.Text = string.Empty;
                var x = await DroidUtils.EditText(() =>
                {
                    return new TipoDeAtendimentoBO().GetListAtivosAsync();
                }, ovTXT_TipoDeAtendimento, false);
                listTipoAtendimento = x;
                if (listTipoAtendimento.Count == 1)
                {
                    tipoAtendimento = listTipoAtendimento.FirstOrDefault();
                    ovTXT_TipoDeAtendimento.Text = tipoAtendimento.Descricao;
                }
            }

        }
        /// <summary>
        /// The area is always cleared first, then left empty when the configuration turns business
        /// areas off. A null list leaves it empty as well.
        /// </summary>
        private async void OvTXT_AreaDeNegocio_SelecionaPrimeiro()
        {
            areadenegocio = null;
            ovTXT_AreaDeNegocio.Text = string.Empty;
            if (ConfiguradorGeralDePedido.UtilizaPedidoAreadeNegocio == UTILIZA_PEDIDO_AREA_NEGOCIO.NAO)
                return;

            var x = await DroidUtils.EditText(async () =>
            {
                return await AreaDeNegocioBO.GetAreasNegocioUsuarioAsync(Contexto.Instance.IDUsuario);
            }, ovTXT_AreaDeNegocio, false);
            listaAreaDeNegocio = x;
            if (listaAreaDeNegocio != null)
            {
                if (listaAreaDeNegocio.Count == 1)
                {
                    areadenegocio = listaAreaDeNegocio.FirstOrDefault();
                    ovTXT_AreaDeNegocio.Text = areadenegocio.Descricao;
                }
            }

        }
        /// <summary>
        /// Loads the branches linked to the current user. When exactly one exists, it is also
        /// written to the order and the order's situation is recomputed and shown.
        /// </summary>
        private async void OvTXT_FilialMovimento_SelecionaPrimeiro()
        {
            filialMovimento = null;
            ovTXT_FilialMovimento.Text = string.Empty;
            var x = await DroidUtils.EditText(() =>
            {
                return FilialBO.GetFiliaisVinculadasAoUsuario(Contexto.Instance.IDUsuario, true);
            }, ovTXT_FilialMovimento, false);
            listFilialMovimento = x;
            if (listFilialMovimento.Count == 1)
            {
                filialMovimento = listFilialMovimento.FirstOrDefault();
                ovTXT_FilialMovimento.Text = filialMovimento.Descricao;

                //Tratamento para que ao selecionar a filial, atualiza a situação do pedido. - ini
                PVPedidoController.pvPedido.IDFilial = filialMovimento.IDFilial;
                // The situation is recomputed with the general-data action as origin, and the
                // order object is updated in place. The next line then reads the new situation
                // from it.
                await new BuscaSituacaoPVPedidoBO().AtualizaSituacaoPedidoAsync(PVPedidoController.pvPedido, BuscaSituacaoPedidoAcaoOrigem.AlterarDadosGerais, null);
                pvPedidoSituacao = PVPedidoController.pvPedido.Situacao;
                ovTXT_Situacao.Text = pvPedidoSituacao.GetEnumDescription();
                //Tratamento para que ao selecionar a filial, atualiza a situação do pedido. - fim
            }

        }
        /// <summary>
        /// Searches locations for the selected partner, so parceiro must be set, with
        /// TrazLocalParceiroInferior set to true, and uses only the billing-location list from the
        /// result.
        /// </summary>
        private async void ovTXT_LocalFaturamento_SelecionaPrimeiro()
        {
            localFaturamento = null;
            ovTXT_LocalFaturamento.Text = string.Empty;
            var x = (await BuscaLocalBO.BuscaLocalAsync(new ContainerBuscaLocal() { ListIDParceiro = new List<long>() { parceiro.IDParceiro }, TrazLocalParceiroInferior = true })).ReturnListLocalFaturamento;
            if (x.Count == 1)
            {
                localFaturamento = x.FirstOrDefault();
                ovTXT_LocalFaturamento.Text = localFaturamento.Descricao;
            }
        }
        /// <summary>
        /// Negotiation types are filtered by the selected business area id (null when none), so the
        /// area should be resolved before this runs. A single match also triggers the type-change
        /// handling.
        /// </summary>
        private async void OvTXT_TipoNegociacao_SelecionaPrimeiro()
        {
            pvTipoDeNegociacao = null;
            ovTXT_TipoNegociacao.Text = string.Empty;
            var x = await DroidUtils.EditText(() =>
            {
                return new PVTipoDeNegociacaoBO().GetListAtivosComGrupoEmpresarialDoContextoAsync(areadenegocio?.idareadenegocio);
            }, ovTXT_TipoNegociacao, false);
            if (x.Count == 1)
            {
                pvTipoDeNegociacao = x.FirstOrDefault();
                ovTXT_TipoNegociacao.Text = pvTipoDeNegociacao.Descricao;
                await OnChangeOvTXT_TipoNegociacao();
            }
        }
        /// <summary>
        /// Runs only when the configuration allows delivery to differ from billing. The partner
        /// search uses an empty text, and a single result is selected and then checked for
        /// delivery-partner notification.
        /// </summary>
        private async void ovTXT_ClienteLocalEntrega_SelecionaPrimeiro()
        {
            parceiroLocalEntrega = null;
        ovTXT_ClienteLocalEntrega.Text = string.Empty;

            if (ConfiguradorGeralDePedido.PermiteEntregaDiferenteFaturamento)
            {
                var x = await DroidUtils.EditText(async () =>
                {
                    return (await BuscaParceiroBO.SeletorParceiroAsync(string.Empty, 50, false)).ReturnListParceiro;
                }, ovTXT_ClienteLocalEntrega, false);
                if (x.Count == 1)
                {
                    parceiroLocalEntrega = x.FirstOrDefault();
                    ovTXT_ClienteLocalEntrega.Text = parceiroLocalEntrega.Descricao;
                    await VerificaSeNotificaTipoParceiroEntrega();
                }
            }
        }
    }
}
