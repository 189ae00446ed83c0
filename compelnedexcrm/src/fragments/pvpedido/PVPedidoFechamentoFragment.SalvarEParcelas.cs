/*
 * Sets up two input fields on the order-closing screen and saves the order and its installments.
 * One field is a yes/no choice for palletized cargo held in cargaPaletizada, with an optional
 * confirmation that can roll the choice back. The other is a payment-condition search that stores
 * the picked condition in pvCondicaoPagamento and re-runs SolicitaAvalistaNaCondicao whenever that
 * value changes. When finishing, Salvar recomputes the order's situation, opens alert dialogs that
 * call Salvar again once accepted, and closes the activity; otherwise it saves the order as is.
 * SalvarParcelas replaces the order's installments with a freshly fetched list and saves the
 * installments, then the order, all through the shared PVPedidoController.pvPedido.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Drarator.Commom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;

using Fragment = Android.Support.V4.App.Fragment;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.activities;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFechamentoFragment : CRMFragment
    {
        #region AutoComplete

        /// <summary>
        /// Wires a two-choice picker for cargaPaletizada: list position 0 maps to Nao and position
        /// 1 to Sim, so picking the second entry stores true.
        /// </summary>
        private void MontarAutoCompleteCondPgto(EditText sender, PVCondicaoPagamento selected)
        {
            List<PVPedidoCargaPaletizadaEnum> simNaos = new List<PVPedidoCargaPaletizadaEnum> { PVPedidoCargaPaletizadaEnum.Nao, PVPedidoCargaPaletizadaEnum.Sim };

            sender.ItemClick += (s1, e1) =>
            {
                // The previous value is kept so the confirmation's second callback can restore
                // both it and the field text.
                var cargaPaletizadaAnt = cargaPaletizada;

                // The comparison always yields a bool, so right after this line cargaPaletizada is
                // never null; position 1 gives true, position 0 gives false.
                cargaPaletizada = simNaos.ToArray()[e1.Position] == PVPedidoCargaPaletizadaEnum.Sim;

                // A confirmation opens only when the general configurator is set to Confirmar for
                // this field; a null configuradorGeral skips it.
                if (cargaPaletizada != null && configuradorGeral?.CargaPaletizada == ConfiguradorGeralDePedidoOpcoesEnum.Confirmar)
                {
                    String textoMensagem = cargaPaletizada.Value
                    ? TZ.MSG_PVPEDIDO_CONFIRAMAR_CARGAPALETIZADA()
                    : TZ.MSG_PVPEDIDO_CONFIRMAR_CARGANAOPALETIZADA();

                    // The first callback keeps the new choice; the second puts back the prior
                    // value and rewrites the text from it, leaving the field blank if the prior
                    // value was null.
                    activity.abreConfirmacao(Resource.Drawable.aviso, textoMensagem, delegate { }, delegate
                    {
                        cargaPaletizada = cargaPaletizadaAnt;

                        if (cargaPaletizada != null)
                            sender.Text = cargaPaletizada.Value ? PVPedidoCargaPaletizadaEnum.Sim.GetEnumDescription() : PVPedidoCargaPaletizadaEnum.Nao.GetEnumDescription();
                        else
                            sender.Text = String.Empty;
                    });
                }

                // This text update runs whether or not a confirmation was opened; a rollback
                // through the dialog's second callback rewrites the text again.
                if (cargaPaletizada != null)
                    sender.Text = cargaPaletizada.Value ? PVPedidoCargaPaletizadaEnum.Sim.GetEnumDescription() : PVPedidoCargaPaletizadaEnum.Nao.GetEnumDescription();
                else
                    sender.Text = String.Empty;
            };

            // Tapping the field clears both the stored choice and the text, so the value stays
            // null until an item is picked again.
            sender.Click += (s, e) =>
            {
                cargaPaletizada = null;
                sender.Text = String.Empty;
            };
        }

        /// <summary>
        /// Wires a searchable payment-condition field whose search is limited to the order's price
        /// table and that table's region, both read once here at setup.
        /// </summary>
        private void MontarAutoCompleteCondicoesPagamento(EditText sender, PVCondicaoPagamento selected)
        {
            var containerBuscaCondicaoPagamento = new ContainerBuscaCondicaoPagamento
            {
                IDTabelaPreco = activity.PVPedido.TabelaPreco.IDTabelaPreco,
                IDRegiao = activity.PVPedido.TabelaPreco.Regiao.IDRegiao
            };

            // Holds the last search result: it is null until a search succeeds and is returned
            // again unchanged when a later search throws.
            List<PVCondicaoPagamento> listPVCondicaoPagamento = null;

            #region AutoComplete Condicaoo de Pagamento

            sender.ItemClick += (s, e) =>
            {
                // The adapter item at the tapped position becomes the screen's current condition,
                // and SolicitaAvalistaNaCondicao runs for it.
                pvCondicaoPagamento = e.Parent.GetItemAtPosition(e.Position).Cast<PVCondicaoPagamento>();
                sender.Text = pvCondicaoPagamento.Descricao;
                SolicitaAvalistaNaCondicao(pvCondicaoPagamento);
            };
            sender.Threshold = 3;

            sender.TextChangedAsync += async (nome) =>
            {
                // Only the description filter changes on each keystroke; the table and region ids
                // set above are reused for every search.
                containerBuscaCondicaoPagamento.ILikeDescricao = nome;

                try
                {
                    // The lookup runs through DroidUtils.EditText with this field; on an exception
                    // its message is shown and the previous list is returned.
                    listPVCondicaoPagamento = await DroidUtils.EditText(() =>
                        new BuscaCondicaoPagamentoBO(null, null, 100).BuscaCondicaoPagamentoAsync(containerBuscaCondicaoPagamento),
                        sender, true);
                }
                catch (Exception ex)
                {
                    ex.Message.MostraMensagem();
                }

                return listPVCondicaoPagamento;
            };

            sender.FocusChange += (ev, ar) =>
            {
                // Any focus change, gained or lost, drops the chosen condition and re-runs
                // SolicitaAvalistaNaCondicao with null.
                pvCondicaoPagamento = null;
                SolicitaAvalistaNaCondicao(pvCondicaoPagamento);
            };

            // With a preselected condition, only the field text is filled from it;
            // SolicitaAvalistaNaCondicao receives the current pvCondicaoPagamento field.
            if (selected != null)
            {
                sender.Text = selected.Descricao;

                SolicitaAvalistaNaCondicao(pvCondicaoPagamento);
            }
            #endregion
        }

        #endregion

        // Salvar stands twice in this class; this copy (on PVPedidoBO and PVPedidoController) is built;
        // the copy in PVPedidoFechamentoFragment.PreenchimentoEFrete.cs is another version (PVPEDIDOFECHAMENTO_SALVAR_OUTRA_VERSAO).
        public void Salvar(Action<bool> callBack = null, bool finalizar = false, bool ignoreParcelasModal = false, bool validarEnviarPedido = false)
        {
            // Finishing happens only outside view mode; a finalizar request in view mode falls
            // through to the plain save branch below.
            if (finalizar && !PVPedidoController.ModoVisualizacao)
            {
                // The situation is recomputed first, so the dialogs and messages below branch on
                // the up-to-date value.
                PVPedidoController.pvPedido.Situacao = PVPedidoController.GetSituacaoPedido();

                List<PVPedidoAlerta> listaDeAlertas = PVPedidoController.GetAlertasByPedido();
                // A dialog opens when the order carries the block-approval flag or has at least
                // one alert; otherwise the order is finished directly.
                if (PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao || listaDeAlertas.Count > 0)
                {
                    SimpleView mensagem = new SimpleView();

                    // Only Aberto and Bloqueado open a dialog; with any other situation this
                    // branch saves nothing and does not invoke callBack.
                    if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Aberto)
                    {

                        // Each alert's message goes on its own line, so two alerts give two lines
                        // inside the proceed text.
                        string mensgemAlertas = string.Empty;
                        foreach (var alerta in listaDeAlertas)
                        {
                            mensgemAlertas += alerta.Mensagem + Environment.NewLine;
                        }
                        mensagem.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_PROSSEGUIR_ATENDIMENTO(mensgemAlertas);

                        new DialogHelperCrm(mensagem,
                        Resource.Layout.layout_dialogHelperCrm, Drarator.Commom.TZ.TXT_CONFIRMAR(), Drarator.Commom.TZ.TXT_VOLTAR(),
                    (delegate (object s2, DialogClickEventArgs e2)
                    {
                        // Confirming reports false to the caller, clears the flag, then re-enters
                        // Salvar with finalizar true; the new callback shows the Bloqueado or
                        // Finalizado message and closes the activity when it receives true.
                        callBack(false);
                        PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao = false;
                        Salvar(salvouEFinalizou =>
                        {
                            if (salvouEFinalizou)
                            {
                                if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Bloqueado)
                                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.TXT_PVPEDIDO_BLOQUEADO_REQUER_APROVACAO(PVPedidoController.pvPedido.Codigo.ToString()));
                                else if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Finalizado)
                                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(PVPedidoController.pvPedido.Codigo.ToString()));

                                activity.Finish();
                            }
                        }, true);
                    }), (delegate (object s2, DialogClickEventArgs e2)
                    {
                        // Going back only reports false; nothing is saved in this branch.
                        callBack(false);
                    })).Abre();
                    }
                    else if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Bloqueado)
                    {
                        // The conditions text is set if any alert lists problematic conditions,
                        // and the items text is appended after a newline if any alert lists
                        // problematic items, so with both the dialog shows two lines.
                        if (listaDeAlertas.Where(y => y.CondicoesProblematicas.Count > 0).Count() > 0)
                        {
                            mensagem.Text = Drarator.Commom.TZ.TXT_PVPEDIDO_SALVAR_AS_CONDICOES_NAO_ESTAO_DE_ACORDO_COM_OS_PARAMETROS_PREDEFINIDOS();
                        }

                        if (listaDeAlertas.Where(y => y.ItensProblematicos.Count > 0).Count() > 0)
                        {
                            mensagem.Text += Environment.NewLine;
                            mensagem.Text += Drarator.Commom.TZ.TXT_PVPEDIDO_SALVAR_OS_ITENS_NAO_ESTAO_DE_ACORDO_COM_OS_PARAMETROS_PREDEFINIDOS();
                        }

                        // Accept and back behave as in the Aberto dialog, with a continue button
                        // instead of confirm.
                        new DialogHelperCrm(mensagem,
                                Resource.Layout.layout_dialogHelperCrm, Drarator.Commom.TZ.TXT_CONTINUAR(), Drarator.Commom.TZ.TXT_VOLTAR(),
                            (delegate (object s2, DialogClickEventArgs e2)
                            {
                                callBack(false);
                                PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao = false;
                                Salvar(salvouEFinalizou =>
                                {
                                    if (salvouEFinalizou)
                                    {
                                        if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Bloqueado)
                                            DroidUtils.MostraMensagem(Drarator.Commom.TZ.TXT_PVPEDIDO_BLOQUEADO_REQUER_APROVACAO(PVPedidoController.pvPedido.Codigo.ToString()));
                                        else if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Finalizado)
                                            DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(PVPedidoController.pvPedido.Codigo.ToString()));

                                        activity.Finish();
                                    }
                                }, true);
                            }), (delegate (object s2, DialogClickEventArgs e2)
                            {
                                callBack(false);
                            })).Abre();
                    }

                }
                else
                {
                    if (PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao)
                    {
                        callBack(false);
                        PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao = false;
                        Salvar(callBack, true);
                    }
                    else
                    {
                        // Reached with no alerts and no flag; Task.Run(...).Wait() blocks the
                        // calling thread until the async finish completes and wraps any failure in
                        // an AggregateException.
                        var PedidoBO = new PVPedidoBO();
                        Task.Run(async () => await PedidoBO.SalvarEFinalizar(PVPedidoController.pvPedido, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade)).Wait();
                        // The message follows the situation left by the finish; other situations
                        // show no message, and the activity closes either way.
                        if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Bloqueado)
                        {
                            DroidUtils.MostraMensagem(Drarator.Commom.TZ.TXT_PVPEDIDO_BLOQUEADO_REQUER_APROVACAO(PVPedidoController.pvPedido.Codigo.ToString()));
                        }
                        else if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.Finalizado)
                        {
                            DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(PVPedidoController.pvPedido.Codigo.ToString()));
                        }
                        activity.Finish();
                    }
                }
            }
            else
            {
                // Plain save: PVPedidoBO.Salvar reports whether anything was written; only then is
                // the activity told and callBack invoked with true, so callBack is never called
                // when nothing was saved.
                bool salvouAlgumaCoisa = false;

                var PedidoBO = new PVPedidoBO();
                // The save runs on a pool thread through Task.Run while Wait blocks here until it
                // stores its result in salvouAlgumaCoisa.
                Task.Run(async () => { salvouAlgumaCoisa = await PedidoBO.Salvar(PVPedidoController.pvPedido, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false); }).Wait();

                if (salvouAlgumaCoisa)
                {
                    activity.Salvo();

                    callBack?.Invoke(true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the order's installments only when Overwrite is true; otherwise it just shows
        /// and dismisses the progress dialog. A null numeroDiasCarencia counts as 0 days.
        /// </summary>
        private async Task SalvarParcelas(bool PorCondicao = false, double? numeroDiasCarencia = null, bool Overwrite = false)
        {
            // View mode never touches installments and shows no dialog.
            if (PVPedidoController.ModoVisualizacao)
                return;

            var dialog = new TransparentProgressDialog(activity, Resource.Style.BaseAppTheme_MaterialDialog);
            dialog.SetTitle(TZ.MSG_PVPEDIDO_GERANDOPARCELAS());

            try
            {
                dialog.Show();

                if (Overwrite)
                {
                    List<PVPedidoParcela> listPVPedidoParcela = new List<PVPedidoParcela>();

                    // PorCondicao uses the mapping without Observacao; an order with at least one
                    // item on a price table uses the with-table loader unless CategoriaMaquinarios
                    // is set, which, like orders without table items, uses the without-table
                    // loader.
                    if (PorCondicao)
                    {
                        listPVPedidoParcela = await BuscarParcelasPorCondicao(numeroDiasCarencia ?? 0);
                    }
                    else if (PVPedidoController.pvPedido.PeloMenosUmItemUsaTabelaPreco)
                    {
                        if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.CategoriaMaquinarios)
                            listPVPedidoParcela = await BuscarECarregarParcelasSemTabela(numeroDiasCarencia ?? 0);
                        else
                            listPVPedidoParcela = await BuscarECarregarParcelasComTabela(numeroDiasCarencia ?? 0);
                    }
                    else
                    {
                        listPVPedidoParcela = await BuscarECarregarParcelasSemTabela(numeroDiasCarencia ?? 0);
                    }

                    // Old installments are deleted before the new list is attached; if the lookup
                    // returned null, Parcelas becomes null.
                    await Task.Run(() => new PVPedidoParcelaBO().Excluir(PVPedidoController.pvPedido.Parcelas, true));
                    PVPedidoController.pvPedido.Parcelas = listPVPedidoParcela;

                    // Compound interest is applied to the new installments once they are the
                    // order's (CalcularJuros recalculates the order's own installments).
                    if (PVPedidoController.pvPedido.PVCondicaoPagamentoEntidade?.ModalidadeDoCalculoDeJuros == ModalidadeDeCalculoDeJuros.Juroscomposto)
                    {
                        // CalcularJuros's result replaces both the local list and the order's
                        // list, so the installments saved below are the adjusted ones.
                        PVPedidoController.pvPedido.Parcelas = listPVPedidoParcela = await PVPedidoController.CalcularJuros(listPVPedidoParcela);
                    }

                    // Installments are saved before the order, both with the order's
                    // TabelaDeCambioItemEntidade.
                    await Task.Run(() => new PVPedidoParcelaBO().Salvar(listPVPedidoParcela, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false));
                    await new PVPedidoBO().Salvar(PVPedidoController.pvPedido, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, false);
                }
            }
            catch (Exception ex)
            {
                // A failure in the fetch, delete, interest or save step is shown as a message and
                // skips every later step.
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                // Runs on success and on failure, so the progress dialog never stays open.
                dialog.Dismiss();
            }
        }

        /// <summary>
        /// Maps each condition installment to an order installment, shifting its due date by the
        /// grace days: 10 moves every due date 10 days later, 0 keeps them. Observacao is not
        /// copied, and a null lookup result yields null.
        /// </summary>
        private async Task<List<PVPedidoParcela>> BuscarParcelasPorCondicao(double numeroDiasCarencia = 0)
        {
            return (await new BuscaCondicaoPagamentoBO().BuscaParcelasPorCondicaoAsyncOff(PVPedidoController.pvPedido))?.Select(x => new PVPedidoParcela
            {
                Numero = x.NumeroParcela,
                Vencimento = x.DataVencimento.AddDays(numeroDiasCarencia),
                Valor = x.ValorParcela,
                IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                PVPedidoEntidade = PVPedidoController.pvPedido,
                RecalculaParcela = x.RecalculaParcela
            }).ToList();
        }

        /// <summary>
        /// Shows its own progress dialog outside view mode, which the using block disposes on
        /// return; in view mode the dialog is null and the ?. calls skip it. It runs the same
        /// lookup and copies Observacao.
        /// </summary>
        private async Task<List<PVPedidoParcela>> BuscarECarregarParcelasComTabela(double numeroDiasCarencia = 0)
        {
            using (var dialog = (!PVPedidoController.ModoVisualizacao ? new TransparentProgressDialog(activity, Resource.Style.BaseAppTheme_MaterialDialog) : (TransparentProgressDialog)null))
            {
                dialog?.SetTitle(TZ.MSG_PVPEDIDO_BUSCANDOPARCELAS()).Show();
                var listPVPedidoParcela = (await new BuscaCondicaoPagamentoBO().BuscaParcelasPorCondicaoAsyncOff(PVPedidoController.pvPedido))?.Select(x => new PVPedidoParcela
                {
                    Numero = x.NumeroParcela,
                    Vencimento = x.DataVencimento.AddDays(numeroDiasCarencia),
                    Valor = x.ValorParcela,
                    IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                    PVPedidoEntidade = PVPedidoController.pvPedido,
                    Observacao = x.Observacao,
                    RecalculaParcela = x.RecalculaParcela
                }).ToList();


                return listPVPedidoParcela;
            }
        }

        /// <summary>
        /// Same lookup, dialog handling and mapping as the with-table loader; the list is returned
        /// directly, and a null lookup result returns null.
        /// </summary>
        private async Task<List<PVPedidoParcela>> BuscarECarregarParcelasSemTabela(double numeroDiasCarencia = 0)
        {
            using (var dialog = (!PVPedidoController.ModoVisualizacao ? new TransparentProgressDialog(activity, Resource.Style.BaseAppTheme_MaterialDialog) : (TransparentProgressDialog)null))
            {
                dialog?.SetTitle(TZ.MSG_PVPEDIDO_BUSCANDOPARCELAS()).Show();
                return (await new BuscaCondicaoPagamentoBO().BuscaParcelasPorCondicaoAsyncOff(PVPedidoController.pvPedido))?.Select(x => new PVPedidoParcela
                {
                    Numero = x.NumeroParcela,
                    Vencimento = x.DataVencimento.AddDays(numeroDiasCarencia),
                    Valor = x.ValorParcela,
                    IDPVPedido = PVPedidoController.pvPedido.IDPVPedido,
                    PVPedidoEntidade = PVPedidoController.pvPedido,
                    Observacao = x.Observacao,
                    RecalculaParcela = x.RecalculaParcela
                }).ToList();
            }
        }
    }
}
