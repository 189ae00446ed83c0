/*
 * Fills the order-item form from either a stored item or a new one, then applies the rules that
 * hide, show or lock its fields. PreencheTela takes one of two paths. An existing item is reloaded
 * and all its values are written to the views, and a new item only gets defaults such as the
 * order's delivery date and a default delivery branch. Both paths then show any integrated product
 * notes and work out the credit still free after this item. They also reflow the discount row and
 * lock the form when the order or item can't be edited.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using com.pelnedex.crm.utils;
using Android.Widget;
using com.pelnedex.crm.arquitetura.seletores;
using com.pelnedex.crm.repository;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.domain.agente;
using com.pelnedex.crm.domain.safra;
using Android.Support.V4.App;
using com.pelnedex.crm.arquitetura.regras;
using Android.Graphics;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using Android.OS;
using Color = Android.Graphics.Color;
using CRM.Integracao;
using Environment = Android.OS.Environment;
using Java.IO;
using com.pelnedex.crm.domain.produto;
using CRM.Entidades.entidades;
using ItemPedido = com.pelnedex.crm.domain.pedido.ItemPedido;
using UsuarioFilial = com.pelnedex.crm.domain.usuariofilial.UsuarioFilial;
using LimiteCredito = com.pelnedex.crm.arquitetura.regras.pedido.LimiteCredito;
namespace com.pelnedex.crm.activities.pedido
{
    public partial class PedidoItensActivity : CRMActivity
    {
        private void PreencheTela(bool retirarAdicionalVencimento = false)
        {
            // An existing item is read again from itemPedidoDAO by its id, replacing the in-memory
            // object, so every later step on this path works on the stored values.
            if (!itemPedido.novo)
            {
                itemPedido = itemPedidoDAO.GetPorID(itemPedido.idItemPedido);


                // Resets the item to the table price plus surcharge, dropping any due-date
                // addition. For example, a table price of 10.00, a surcharge of 0.50 and a
                // quantity of 4 give a unit price of 10.50 and a total of 42.00. A null table
                // price counts as 0.
                if (retirarAdicionalVencimento)
                {
                    decimal preco = itemPedido.valorItemTabelaPreco.GetValueOrDefault() + itemPedido.valorAcrescimo;

                    itemPedido.total = preco * itemPedido.quantidade;
                    itemPedido.valorItemUnitario = preco;
                    itemPedido.valorLiquidoUnitario = preco;
                    itemPedido.valorLiquidoUnitarioVendedor = itemPedido.valorLiquidoUnitario;
                }

                InicializaSeletores();
                // The stored rate is a percentage and becomes a fraction here, so 2 becomes 0.02.
                // Because the item was just reloaded, repeated calls divide the loaded value once
                // and don't compound. RegraPedido.taxa then holds the same fraction for the shared
                // rules.
                itemPedido.taxaPostergacaoAntecipacao = itemPedido.taxaPostergacaoAntecipacao / 100;
                RegraPedido.taxa = itemPedido.taxaPostergacaoAntecipacao;
                ovTXT_Produto.Text = itemPedido.produto;
                ovTXT_Embalagem.Text = itemPedido.embalagem;
                ovTV_Quantidade.Text = GetString(Resource.String.Quantidade) + " (" + itemPedido.sigla + ")";

                //tabela de preco label e descricao do item
                ovTXT_TabelaDePrecos.Text = itemPedido.tabelaDePreco;
                ovTXT_ValorTabela.Text = itemPedido.valorItemTabelaPreco == null ? null : string.Format(configMonetaria, "{0:C}", itemPedido.valorItemTabelaPreco);
                ovTXT_Quantidade.Text = RegraItemPedido.ajustaUnidadeMedidaQuantidade(itemPedido.quantidade, itemPedido.quantidadeFracao);


                ovTXT_ValorPostergacaoAntecipacao.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorPostergacaoAntecipacao);



                //valor descricao do item
                itemPedido.valorLiquidoUnitario -= itemPedido.valorFreteUnitario;
                // The net unit value shown has the unit freight taken off by the line above, so a
                // net of 10.50 with 0.50 freight shows 10.00. The item object itself keeps this
                // reduced value afterwards.
                ovTXT_ValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorLiquidoUnitario);
                ovTXT_ValorFreteUnitario.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorFreteUnitario);



                ovTXT_PercentualDesconto.Text = itemPedido.percentualDesconto.ToPercentual();
                ovTXT_ValorDesconto.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorDesconto);
                ovTXT_PercentualDescontoFornecedor.Text = itemPedido.percentualDescontoFornecedor.ToPercentual();
                ovTXT_PercentualDescontoAdicional.Text = itemPedido.percentualDescontoAdicional.ToPercentual();
                ovTXT_ValorComissao.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorComissao);
                ovTXT_PercentualComissao.Text = itemPedido.percentualComissao.ToPercentual();
                ovTXT_ValorPremiacao.Text = itemPedido.valorPremiacao == null ? null : string.Format(configMonetaria, "{0:C}", itemPedido.valorPremiacao);
                ovTXT_PercentualPremiacao.Text = itemPedido.percentualPremiacao == null ? null : ((decimal)itemPedido.percentualPremiacao).ToPercentual();
                ovTXT_DataDeEntrega.Text = itemPedido.dataEntrega == null ? null : ((DateTime)itemPedido.dataEntrega).ToShortDateString();
                ovTXT_Observacao.Text = itemPedido.observacao;
                ovTXT_SubTotal.Text = string.Format(configMonetaria, "{0:C}", itemPedido.totalSemDesconto);
                ovTXT_Safra.Text = itemPedido.safra;
                // The price-table field was already set above. This assignment replaces that text
                // with the item's price-table item, so this is the value the user sees.
                ovTXT_TabelaDePrecos.Text = itemPedido.itemTabelaDePreco;
                ovTXT_FilialDeEntrega.Text = itemPedido.filialEntrega;
                ovTXT_DataPrevisaoDeEntrega.Text = itemPedido.DataPrevisaoEntrega == null ? null : ((DateTime)itemPedido.DataPrevisaoEntrega).ToShortDateString();
                ovTXT_TipoDeVenda.Text = itemPedido.DescricaoTipoDeVenda;
                ovTXT_TipoDeOrdem.Text = itemPedido.DescricaoTipoDeOrdem;
                ovTXT_TipoDeProfissional.Text = itemPedido.DescricaoTipoDeProfissional;
                ovTXT_NumeroDoProjeto.Text = itemPedido.NumeroDoProjeto;
                ovTXT_NomeDoProfissional.Text = itemPedido.NomeDoProfissional;
                ovTXT_TipoDePagamento.Text = itemPedido.DescricaoTipoDePagamento;
                ovTXT_ReceituarioAgronomico.Text = itemPedido.ReceituarioAgronomico;
                ovTXT_Agente.Text = itemPedido.agente;
                ovTXT_ValorComissaoAgente.Text = itemPedido.valorComissaoAgente == null ? null : ((decimal)itemPedido.valorComissaoAgente).ToNumero(3, false, false, false);
                ovTXT_PercentualDescontoPontualidade.Text = itemPedido.percentualDescontoPontualidade.ToPercentual();
                // The total shown is unit value times quantity, not itemPedido.total. With a unit
                // value of 10.50 and a quantity of 4 it shows 42.00.
                ovTXT_Total.Text = string.Format(configMonetaria, "{0:C}", itemPedido.valorItemUnitario * itemPedido.quantidade);

                recuperaDisponibilidadeEstoque();
                controlaCampoDistanciaEntreFilialEntregaEFilialContexto();
                recuperaDistanciaEntreFilialEntregaEFilialContexto();
                controlaCampoValorFreteUnitario();

                ajustaUnidadeMedida(itemPedido.quantidadeFracao);

                // The harvest row is shown and made required only when the product needs it.
                // PrepareValidation runs again after the change so the validator matches the row's
                // new visibility and required flag.
                bool produtoRequerSafra = produtoDAO.ProdutoRequerSafra(produto.idProduto);
                if (produtoRequerSafra == false)
                {
                    ovTR_Safra.Visibility = ViewStates.Gone;
                    fv.PrepareValidation(FormElements, false, true);
                }
                else
                {
                    ovTR_Safra.Visibility = ViewStates.Visible;
                    ovTXT_Safra.attr_isRequired = true;
                    fv.PrepareValidation(FormElements, false, true);
                }


                //Verifica configuracao de condicao de pagamento para mostrar ou ocultar campos
                VerificaConfigCondicaoDePagamento();

                // The async lambda returns to PreencheTela at its first await. So
                // ConfiguradorMulti is still unset while the rest of this method runs, and
                // VerificaConfiguracaPedidoMultiselecao only runs once the load finishes.
                RunOnUiThread(new Action(async () =>
                {
                    ConfiguradorMulti = await new CRM.Regras.regras.ConfiguradorPedidoMultiSelecaoBO().GetFirstAsync(true, true);
                    VerificaConfiguracaPedidoMultiselecao();
                }));
            }
            else
            {
                // A new item starts with the harvest row hidden, and its delivery date defaults to
                // the order's date, or to empty if the order has none.
                ovTR_Safra.Visibility = ViewStates.Gone;
                ovTXT_DataDeEntrega.Text = RegraPedido.pedido.dataEntrega.HasValue ? RegraPedido.pedido.dataEntrega.Value.ToShortDateString() : null;

                //Verifica configuracao de condicao de pagamento para mostrar ou ocultar campos
                VerificaConfigCondicaoDePagamento();

                // Loads the multi-selection configurator the same way as for an existing item, but
                // no multi-selection check runs after it on this path.
                RunOnUiThread(new Action(async () =>
                {
                    ConfiguradorMulti = await new CRM.Regras.regras.ConfiguradorPedidoMultiSelecaoBO().GetFirstAsync(true, true);
                }));

                // Chooses the default delivery branch. A user with exactly one branch gets that
                // branch. Otherwise, if the order already has items, the branch comes from the
                // item with the lowest idItemPedido. If the order has no items and the user has
                // several branches, filialDeEntrega keeps its current value.
                IList<UsuarioFilial> listUsuarioFilial = SeletorRepository.FiliaisDoUsuario();
                if (listUsuarioFilial != null && listUsuarioFilial.Count == 1)
                {
                    filialDeEntrega = listUsuarioFilial.FirstOrDefault();
                }
                else if (RegraPedido.pedido.listItemPedido != null && RegraPedido.pedido.listItemPedido.Count > 0)
                {
                    // When the flag is off or the order's freight is CIF, every existing item is
                    // considered. Otherwise only items not marked industrialized count. In both
                    // cases the branch is looked up among the user's branches, and it becomes null
                    // if none matches.
                    if (!RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB || RegraPedido.pedido.freteCif)
                    {
                        ItemPedido itemPedidoLocal = RegraPedido.pedido.listItemPedido.OrderBy(s => s.idItemPedido).FirstOrDefault();
                        if (itemPedidoLocal != null)
                        {
                            filialDeEntrega = listUsuarioFilial.Where(s => s.idFilial == itemPedidoLocal.idFilialEntrega).FirstOrDefault();
                        }
                    }
                    else
                    {
                        ItemPedido itemPedidoLocal = RegraPedido.pedido.listItemPedido.OrderBy(s => s.idItemPedido).Where(x => x.industrializado == false).FirstOrDefault();
                        if (itemPedidoLocal != null)
                        {
                            filialDeEntrega = listUsuarioFilial.Where(s => s.idFilial == itemPedidoLocal.idFilialEntrega).FirstOrDefault();
                        }
                    }
                }

            }
            // The integrated-product row is cleared and hidden first, so text from an earlier item
            // can't stay on screen when no notes are found below.
            ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Gone;
            ovTXT_InformacoesProdutoIntegrado.Text = string.Empty;
            fv.PrepareValidation(FormElements, false, true);
            // Notes are looked up by this item's product and the branch currently set in
            // MobileContext.
            InformacoesProdutoIntegrado informacoesProdutoIntegrado = new CRM.Regras.regras.InformacoesProdutoIntegradoBO().GetInformacoesProdutoIntegradoByIDProdutoIDFilial(itemPedido.idProduto, MobileContext.Instance.getIdFilial());
            if (informacoesProdutoIntegrado != null)
            {
                // The row appears only for notes that are neither null nor empty, and validation
                // is prepared again for the changed layout.
                if (informacoesProdutoIntegrado.InformacoesProduto != null && informacoesProdutoIntegrado.InformacoesProduto != "")
                {
                    ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Visible;
                    ovTXT_InformacoesProdutoIntegrado.Text = informacoesProdutoIntegrado.InformacoesProduto;
                    fv.PrepareValidation(FormElements, false, true);
                }
            }

            // Loads the credit-limit table for the partner of the current attendance. An empty
            // LimiteCredito is put in place when none is set, so the next line can read it.
            RegraPedidoVencimento.PreencherTabelaLimiteCredito(RegraAtendimento.atendimento.idParceiro);
            RegraPedido.regraPedidoControle.limiteCredito = RegraPedido.regraPedidoControle.limiteCredito ?? new LimiteCredito();
            // Credit left after this item is cpDisponivel minus the item total. For example, 1000
            // available and a 42 total give 958. A null cpDisponivel counts as 0, giving -42.
            RegraPedido.regraPedidoControle.valorVerificarLimiteCredito = (RegraPedido.regraPedidoControle.limiteCredito.cpDisponivel ?? 0) - itemPedido.total;

            ControlarComponentes();
            // Without a punctuality discount on the chosen payment condition, that block is hidden
            // and collapsed to zero size and weight. Its space goes to the discount fields, 0.63
            // for the percentage and 0.37 for the value.
            if (!PedidoActivity.condicaoDePagamentoSelecionada.pontualidadeDesconto)
            {
                PedidoItens_ovLL_PercentualDescontoPontualidade.Visibility = ViewStates.Gone;

                var paramsLLParent = new TableRow.LayoutParams(0, 0);
                paramsLLParent.Weight = 0f;
                PedidoItens_ovLL_PercentualDescontoPontualidade.LayoutParameters = paramsLLParent;

                var paramsLLChild = new TableRow.LayoutParams(WindowManagerLayoutParams.WrapContent);
                paramsLLChild.Weight = 0.63f;
                paramsLLChild.RightMargin = 0;
                PedidoItens_ovLL_PercentualDesconto.LayoutParameters = paramsLLChild;

                var paramsLLChild2 = new TableRow.LayoutParams(WindowManagerLayoutParams.WrapContent);
                paramsLLChild2.Weight = 0.37f;
                paramsLLChild2.RightMargin = 0;
                // The 16 is in density-independent units, changed to pixels by the screen density,
                // so a density of 2 gives 32 pixels.
                paramsLLChild2.LeftMargin = Convert.ToInt32(16 * Resources.DisplayMetrics.Density);
                PedidoItens_ovLL_ValorDesconto.LayoutParameters = paramsLLChild2;
            }
            else
            {
                PedidoItens_ovLL_PercentualDescontoPontualidade.Visibility = ViewStates.Visible;
            }


            // Every control under ovTL_Parent is disabled when RegraPedido says the order can't be
            // edited, or when the item's read-only marker equals 1.
            if (!RegraPedido.PedidoPodeSerEditado(false) || 1.Equals(itemPedido.somenteLeitura))
            {
                el.SetEnableAll(ovTL_Parent, false);
            }
        }
    }
}
