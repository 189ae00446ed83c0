/*
 * Runs the closing screen of a sales order. It warns when a negative net value clashes with
 * own-resource, down-payment or used-machinery amounts, and recalculates the total with freight
 * and the freight per ton from a focus-change handler. It also opens searchable pickers for
 * payment terms and billing location and drives the two toolbar save actions. Every method reads
 * or writes the shared order in PVPedidoController.pvPedido, and some also use fragment fields
 * such as valorAtual, tabelaPrecoFrete and localCobranca. Both save actions go through Salvar with
 * a callback that reports the outcome, navigates away on success and re-enables the menu item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using com.pelnedex.crm.activities.menuprincipal;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CommunityToolkit.Mvvm.ComponentModel;
using CRM.DAO;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace com.pelnedex.crm.fragments.pvpedido
{
    public partial class PVPedidoFechamentoFragment : CRMFragment
    {
        /// <summary>
        /// Sets up to three flags, and then shows at most one message for their combination. Each
        /// flag is set only when the configured negotiation type asks for that input, the entered
        /// amount is positive and liquido is negative. For example, with
        /// SolicitarValorRecursoProprio set to Sim, an own-resource value of 500, no down payment
        /// and liquido of -100, only bloqueiaMaquinario is true and the CASO 1 message appears.
        /// When no flag is set, nothing is shown and nothing is returned or blocked here.
        /// </summary>
        private void ValidaTipoNegociacaoMaquinario(decimal liquido)
        {
            bool bloqueiaMaquinario = false;
            bool bloqueiaValorSinal = false;
            bool bloqueiaMAquina = false;

            // A null result from ToDecimal counts as zero, so an empty field can never set its
            // flag.
            decimal recursoProprio = ovTXT_ValorRecursoProprio.Text.ToDecimal() ?? 0;
            decimal valorSinal = ovTXT_ValorSinal.Text.ToDecimal() ?? 0;
            // Sum skips null Valor entries and returns zero for an empty list, so no used
            // machinery means the third flag stays false.
            decimal maquinarioUsado = PVPedidoController.pvPedido.MaquinariosUsado.Sum(x => x.Valor) ?? 0;

            // With no negotiation type configured, all three flags stay false and no message is
            // shown.
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade != null)
            {

                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.SolicitarValorRecursoProprio ==
                    PVSolicitaValorRecursoProprio.Sim && recursoProprio > 0 && liquido < 0)
                {
                    bloqueiaMaquinario = true;
                }

                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.SolicitarValorSinal ==
                    PVSolicitarValorSinal.Sim && valorSinal > 0 && liquido < 0)
                {
                    bloqueiaValorSinal = true;
                }

                // The third flag needs two settings: machinery data must be anything other than
                // Nao, and the used machine value must be Permite.
                if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.InformaDadosMaquinarioUsado !=
                    PVInformaMaquinarioUsado.Nao && PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade.ValorMaquinaUsada ==
                    PVValorDaMaquinaUsada.Permite && maquinarioUsado > 0 && liquido < 0)
                {
                    bloqueiaMAquina = true;
                }
            }

            // The seven conditions below cover every non-empty combination of the three flags
            // exactly once. So exactly one message is shown whenever at least one flag is true.
            if (bloqueiaMaquinario && !bloqueiaValorSinal && !bloqueiaMAquina) //CASO 1
            {
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_BLOQMAQ_RECURSOPROPRIO(), GravityFlags.Center);
            }

            if (!bloqueiaMaquinario && bloqueiaValorSinal && !bloqueiaMAquina) //CASO 2
            {
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_BLOQMAQ_VALORSINAL(), GravityFlags.Center);
            }

            if (!bloqueiaMaquinario && !bloqueiaValorSinal && bloqueiaMAquina) // CASO 3
            {
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_BLOQMAQ_VALORMAQUINARIO(), GravityFlags.Center);
            }
            if (bloqueiaMaquinario && bloqueiaValorSinal && !bloqueiaMAquina) //CASO 4
            {
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_BLOQMAQ_RECUSTOPROPSINAL(), GravityFlags.Center);
            }

            if (bloqueiaMaquinario && !bloqueiaValorSinal && bloqueiaMAquina) // CASO 5
            {
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_BLOQMAQ_SOMARECURSOPROP_VALORMAQ(), GravityFlags.Center);
            }

            if (!bloqueiaMaquinario && bloqueiaValorSinal && bloqueiaMAquina) // CASO 6
            {
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_BLOQMAQ_SINAL_VALORMAQ(), GravityFlags.Center);
            }

            if (bloqueiaMaquinario && bloqueiaValorSinal && bloqueiaMAquina) // CASO 7
            {
                DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_BLOQMAQ_RECURSOSINALMAQ(), GravityFlags.Center);
            }
        }

        /// <summary>
        /// Only when the negotiation type uses freight does this recompute the total with freight,
        /// store it on the order, save, reload the installments and refresh the per-ton value.
        /// AssociaValoresCampos runs in every case, and the handler runs both when focus is gained
        /// and when it is lost.
        /// </summary>
        private async void OvTXT_ValorFreteNegociado_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (PVPedidoController.pvPedido.PVConfiguradorTipoNegociacaoEntidade?.UtilizaFreteTipo == PVUtilizaFreteTipo.UtilizaFrete)
            {
                // Negotiated freight wins whenever its text is not empty, otherwise calculated
                // freight is used. For example, a total of 1000, an empty negotiated field and 50
                // calculated gives 1050.00, rounded to two places by ToNumero.
                ovTXT_ValorTotalComFrete.Text = (ovTXT_ValorTotal.Text.ToDecimal() +
                                                 (!ovTXT_ValorFreteNegociado.Text.IsNullOrEmpty()
                                                     ? ovTXT_ValorFreteNegociado.Text.ToDecimal()
                                                     : ovTXT_ValorFreteCalculado.Text.ToDecimal())).ToNumero(2);

                PVPedidoController.pvPedido.ValorTotalComFrete = ovTXT_ValorTotalComFrete.Text.ToDecimal();

                // Each step is awaited in turn, so the installment reload starts only after the
                // save with the new ValorTotalComFrete has completed, and the per-ton value is
                // refreshed last.
                await new PVPedidoBO().Salvar(PVPedidoController.pvPedido,
                    PVPedidoController.pvPedido.TabelaDeCambioItemEntidade);
                await BuscarECarregarParcelas(true);

                CalculaValorPorTonelada();
            }

            AssociaValoresCampos();

            // The text is recorded only when focus is gained, so valorAtual keeps the field's
            // value from when editing began.
            if (e.HasFocus == true)
            {
                valorAtual = ((EditText)sender).Text;
            }
        }

        /// <summary>
        /// Does nothing unless a freight price table is loaded and set to show the value per ton.
        /// </summary>
        private void CalculaValorPorTonelada()
        {
            if (tabelaPrecoFrete != null && tabelaPrecoFrete.ExibirValorPorTonelada)
            {
                decimal pesoTotal = 0;
                // Negotiated freight is used when it parses to a value, otherwise calculated
                // freight. If both are null, the result shown is null divided by the weight.
                decimal? frete = ovTXT_ValorFreteNegociado.Text.ToDecimal() ?? ovTXT_ValorFreteCalculado.Text.ToDecimal();
                foreach (PVPedidoItem item in PVPedidoController.pvPedido.Itens)
                {
                    // Each item adds Peso divided by 1000, times its quantity. For example, Peso
                    // 2000 and Quantidade 3 add 6, and freight of 120 over that total gives 20.00.
                    pesoTotal = pesoTotal + (item.ProdutoEntidade.Peso / 1000 * item.Quantidade);
                }

                // A zero total weight yields null instead of dividing by zero. This happens with
                // no items or with all weights zero.
                decimal? valor = pesoTotal != 0 ? frete / pesoTotal : null;
                
                ovTXT_ValorPorTonelada.Text = valor.ToNumero(2);
            }
        }

        /// <summary>
        /// The initial list is loaded through DroidUtils.EditText around the tapped view, and then
        /// a limited popup opens. ComboCondicaoPagamento_ItemClick handles the selection, a text
        /// callback refreshes the filtered list, and CondicaoPagamentoAtualizaValoresClique is
        /// passed as the values update handler.
        /// </summary>
        private async void OvTXT_CondicaoDePagamento_Click(object sender, EventArgs e)
        {
            ContainerBuscaCondicaoPagamento containerBuscaCondicaoPagamento =
                new ContainerBuscaCondicaoPagamento();

            List<PVCondicaoPagamento> listPVCondicaoPagamento = await DroidUtils.EditText(async () =>
            {
                // When a price table is set, payment terms are searched by that table alone.
                // Otherwise the stock location's city, state, country and region are used, with a
                // zero ID, or no stock location, sent as null so it does not filter.
                if (PVPedidoController.pvPedido?.PVTabelaPrecoEntidade?.IDPVTabelaPreco > 0)
                {
                    return (await new PVCondicaoPagamentoBO().BuscaAsync(new PVCondicaoPagamentoBuscaInput()
                    {
                        IDPVTabelaPreco = PVPedidoController.pvPedido.IDPVTabelaPreco
                    })).PVCondicaoPagamentoList;
                }
                else
                {
                    // A null order total is sent as 0. Status, InternetID and the item list go
                    // along with the location filters.
                    return (await new PVCondicaoPagamentoBO().BuscaAsync(new PVCondicaoPagamentoBuscaInput()
                    {
                        IDPVCidade = (PVPedidoController.pvPedido.PVLocalEstoqueEntidade?.IDCidade == 0 ? null : PVPedidoController.pvPedido.PVLocalEstoqueEntidade?.IDCidade),
                        IDEstado = (PVPedidoController.pvPedido.PVLocalEstoqueEntidade?.IDEstado == 0 ? null : PVPedidoController.pvPedido.PVLocalEstoqueEntidade?.IDEstado),
                        IDPais = (PVPedidoController.pvPedido.PVLocalEstoqueEntidade?.IDPais == 0 ? null : PVPedidoController.pvPedido.PVLocalEstoqueEntidade?.IDPais),
                        Regiao = PVPedidoController.pvPedido.PVLocalEstoqueEntidade?.Regiao,
                        ValorTotal = (PVPedidoController.pvPedido.ValorTotal == null ? 0 : PVPedidoController.pvPedido.ValorTotal),
                        StatusPedido = PVPedidoController.pvPedido.Situacao,
                        IDReferenciaCliente = PVPedidoController.pvPedido.InternetID,
                        Itens = PVPedidoController.pvPedido.Itens
                    })).PVCondicaoPagamentoList;
                }
            }, sender, true);

            //assincrono
            await activity.abreSeletorPopupLimitadoAsync(
                GetString(Resource.String.com_pelnedex_crm_condicao_de_pagamento),
                listPVCondicaoPagamento, (View) sender,
                ComboCondicaoPagamento_ItemClick,
                async (text) => {
                   //Método será chamado para atualizar a lista filtrada
                   var retorno = await new PVCondicaoPagamentoBO().BuscaByDescricaoAsync(new PVCondicaoPagamentoBuscaInput()
                     {
                         IDPVTabelaPreco = PVPedidoController.pvPedido.IDPVTabelaPreco,
                         DescricaoFiltroRapido = text
                     });
                     // Unlike the initial load, the quick filter always sends the order's price
                     // table ID and the typed description, and never the stock location fields.
                     return retorno.PVCondicaoPagamentoList;
                 },
                null, CondicaoPagamentoAtualizaValoresClique,
                null, true, null);
        }


        /// <summary>
        /// Handles two toolbar actions. In both, the menu item is disabled while a save is pending
        /// and re-enabled in the save callback or when the user chooses to collect a signature.
        /// Every path, including an early break, falls through to the base call.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.RECARREGAR_ITENS:

                    // The approval-block alert flag is set before any check, so it stays set even
                    // when the checks below stop the save.
                    PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao = true;

                    bool tem_0 = false;
                    // The loop stops at the first item whose net unit price is zero or negative.
                    foreach (PVPedidoItem i in PVPedidoController.pvPedido.Itens)
                    {
                        if (i.ValorUnitarioLiquido <= 0)
                        {
                            tem_0 = true;
                            break;
                        }
                    }
                    // Zero-priced items block the save only when the general order configurator
                    // has ValidarItemZerado set to Sim. Otherwise they are allowed through.
                    if (tem_0 && activity.ConfiguradorGeralDePedido.ValidarItemZerado == SimNaoEnum.Sim)
                    {
                        DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_HA_PRODUTOS_COM_VALOR_ZERADO(),
                            GravityFlags.Center);
                        break;

                    }
                    // A failed mandatory-observation check reports the exception message and
                    // aborts before any confirmation is shown.
                    try
                    {
                        new PVPedidoBO().VerificaObrigatoriedadeObservacaoLocalSincrono(PVPedidoController.pvPedido);
                    }
                    catch (Exception e)
                    {
                        DroidUtils.MostraMensagem(e.Message, GravityFlags.Center);
                        break;
                    }

                    // Declining this confirmation runs an empty handler, so nothing is saved and
                    // the item stays enabled.
                    activity.abreConfirmacao(Resource.String.com_pelnedex_crm_titulo, Activity.GetString(Resource.String.com_pelnedex_crm_save_message_confirmation_activity), (sender, args) =>
                    {
                        // Disabling the item here keeps repeated taps from starting a second save
                        // while this one is in progress.
                        item.SetEnabled(false);

                        // When signature reminders are on and the order has no signature, a second
                        // prompt follows. Accepting it opens the signature screen for this order
                        // without saving, and declining it saves anyway.
                        if (activity.ConfiguradorGeralDePedido.LembreteColetaAssinatura && PVPedidoController.pvPedido.Assinatura == null)
                        {
                            activity.abreConfirmacao(Resource.String.com_pelnedex_crm_titulo, GetString(Resource.String.LembreteAssinatura), (_sender, _args) =>
                            {
                                item.SetEnabled(true);
                                var intent = new Intent(activity, typeof(PVPedidoAssinaturaActivity));
                                intent.PutExtra("IDPVPedido", PVPedidoController.pvPedido.IDPVPedido);
                                DroidUtils.AbreActivity(intent);
                            }, (_sender, _args) =>
                            {
                                PVPedidoController.pvPedido.ValidarAlertaBloqueioAprovacao = true;
                                // On success the message depends on the status: BLOQUEADO shows
                                // the approval-required text, GRAVADO shows the success text, and
                                // any other status shows nothing. A service-attendance order then
                                // returns to the main menu, while any other order closes this
                                // activity.
                                Salvar((salvouEFinalizou) =>
                                {
                                    if (salvouEFinalizou)
                                    {
                                        if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.BLOQUEADO)
                                        {
                                            DroidUtils.MostraMensagem(Drarator.Commom.TZ.TXT_PVPEDIDO_BLOQUEADO_REQUER_APROVACAO(PVPedidoController.pvPedido.Codigo.ToString()), GravityFlags.Center);
                                        }
                                        else if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.GRAVADO)
                                        {
                                            DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(PVPedidoController.pvPedido.Codigo.ToString()), GravityFlags.Center);
                                        }

                                        if (PVPedidoController.pvPedido.IsServicoAtendimento)
                                        {
                                            DroidUtils.AbreActivity(new Intent(
                                            Android.App.Application.Context,
                                            typeof(MenuPrincipalActivity)));
                                        }
                                        else
                                        {
                                            Activity.Finish();
                                        }
                                    }

                                    // The item is re-enabled whether or not the save succeeded, so
                                    // the user can try again after a failure.
                                    item.SetEnabled(true);

                                }, true, false, false);
                            });
                        }
                        else
                        {
                            // This is the same success handling as the reminder path, reached when
                            // no signature prompt is needed.
                            Salvar((salvouEFinalizou) =>
                            {
                                if (salvouEFinalizou)
                                {
                                    if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.BLOQUEADO)
                                    {
                                        DroidUtils.MostraMensagem(Drarator.Commom.TZ.TXT_PVPEDIDO_BLOQUEADO_REQUER_APROVACAO(PVPedidoController.pvPedido.Codigo.ToString()), GravityFlags.Center);
                                    }
                                    else if (PVPedidoController.pvPedido.Situacao == PVPedidoSituacao.GRAVADO)
                                    {
                                        DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_PVPEDIDO_GRAVADO_SUCESSO(PVPedidoController.pvPedido.Codigo.ToString()), GravityFlags.Center);
                                    }

                                    if (PVPedidoController.pvPedido.IsServicoAtendimento)
                                    {
                                        DroidUtils.AbreActivity(new Intent(
                                        Android.App.Application.Context,
                                        typeof(MenuPrincipalActivity)));
                                    }
                                    else
                                    {
                                        Activity.Finish();
                                    }
                                }
                               
                                item.SetEnabled(true);

                            }, true, false, false);

                        }

                    }, (sender, args) =>
                    {
                    });

                    break;
                // This action skips the zero-price check, the observation check and the save
                // confirmation. It disables the item at once and calls Salvar with a different set
                // of flags from the other action.
                case Resource.Id.ATUALIZAR_ITENS:
                    item.SetEnabled(false);
                    if (activity.ConfiguradorGeralDePedido.LembreteColetaAssinatura && PVPedidoController.pvPedido.Assinatura == null)
                    {
                        // Accepting the reminder re-enables the item and opens the signature
                        // screen, and declining it saves without a signature.
                        activity.abreConfirmacao(Resource.String.com_pelnedex_crm_titulo, GetString(Resource.String.LembreteAssinatura), (sender, args) =>
                        {
                            item.SetEnabled(true);
                            var intent = new Intent(activity, typeof(PVPedidoAssinaturaActivity));
                            intent.PutExtra("IDPVPedido", PVPedidoController.pvPedido.IDPVPedido);
                            DroidUtils.AbreActivity(intent);
                        }, (sender, args) =>
                        {
                            Salvar((salvouEFinalizou) =>
                            {
                                if (salvouEFinalizou)
                                {
                                    // After a successful save, installments below the billing
                                    // document's minimum only produce a warning that shows the
                                    // minimum to two decimals. Navigation away still happens.
                                    if (!PVPedidoController.pvPedido.ParcelasValorMinimoValidas)
                                    {
                                        DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_DOCUMENTO_DE_COB_SELECIONADO_EXIGE_VALOR_MIN_PARCELA(new string[] { PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade.ValorMinimoDaParcela?.ToString("N2") }), GravityFlags.Center);
                                    }

                                    if (PVPedidoController.pvPedido.IsServicoAtendimento)
                                    {
                                        DroidUtils.AbreActivity(new Intent(
                                        Android.App.Application.Context,
                                        typeof(MenuPrincipalActivity)));
                                    }
                                    else
                                    {
                                        Activity.Finish();
                                    }
                                }

                                item.SetEnabled(true);

                            }, false, true, false);
                        }, false);
                    }
                    else
                    {
                        // This is the same save and success handling, used when no signature
                        // reminder applies.
                        Salvar((salvouEFinalizou) =>
                        {
                            if (salvouEFinalizou)
                            {
                                if (!PVPedidoController.pvPedido.ParcelasValorMinimoValidas)
                                {
                                    DroidUtils.MostraMensagem(Drarator.Commom.TZ.MSG_DOCUMENTO_DE_COB_SELECIONADO_EXIGE_VALOR_MIN_PARCELA(new string[] { PVPedidoController.pvPedido.PVTipoDocumentoCobrancaEntidade.ValorMinimoDaParcela?.ToString("N2") }), GravityFlags.Center);
                                }
                                if (PVPedidoController.pvPedido.IsServicoAtendimento)
                                {
                                    DroidUtils.AbreActivity(new Intent(
                                    Android.App.Application.Context,
                                    typeof(MenuPrincipalActivity)));
                                }
                                else
                                {
                                    Activity.Finish();
                                }
                            }
                           
                            item.SetEnabled(true);

                        }, false, true, false);

                    }
                    break;
            }

            // The base handler is called for every menu item, including the two handled above.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Looks up the billing locations of the order's partner, with lower-level partner
        /// locations included, while the tapped field shows its loading state.
        /// </summary>
        private async void OvTXT_LocalCobranca_Click(object sender, EventArgs e)
        {
            IList<Local> accountContacts = await DroidUtils.EditText(async () =>
            {
                return (await new BuscaLocalBO().BuscaLocalAsync(new ContainerBuscaLocal()
                {
                    ListIDParceiro = new List<long>() { PVPedidoController.pvPedido.IDParceiro },
                    TrazLocalParceiroInferior = true
                })).ReturnListLocalCobranca;
            }, sender, true);

            // With at least one location a picker opens; an empty result shows a no-records
            // message at the bottom instead.
            if (accountContacts.Count > 0)
            {
                activity.abreSeletorPopup(GetString(Resource.String.com_pelnedex_crm_local_cobranca),
                accountContacts, (View)sender, (_sender, _args) =>
                {
                    // The chosen row is cast to Local and kept in localCobranca, and its
                    // description is written into the tapped field.
                    localCobranca =
                        ObjectTypeHelper.Cast<Local>(_args.Parent.GetItemAtPosition(_args.Position));
                    ((EditText) sender).Text = localCobranca.Descricao;
                }, () => DBNull.Value);
            }
            else
            {
                DCUtils.MostraMensagem(GetString(Resource.String.i_have_no_records), DCMessagePosition.BOTTOM);
            }
        }
    }
}
