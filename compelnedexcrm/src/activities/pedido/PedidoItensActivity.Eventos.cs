/*
 * Event handlers for the order item screen. Picker fields (order type, sale type, product, price
 * history and branch stock) load a list asynchronously and open a selector popup. The popup's item
 * callback stores the chosen object in a field and shows it in the text box. Numeric boxes share
 * one pattern: on gaining focus they store the text in valorAtual; on losing it they return if the
 * text is unchanged, and otherwise recalculate through CalculaValores with a key naming the edited
 * field. The shared flag naoProcessarEventos makes these handlers return at once, so code that
 * writes to fields can raise no recalculation of its own.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using System.Collections.Generic;
using Android.Views;
using System.Linq;
using Android.Text;
using Android.OS;
using Android.Widget;
using System;
using System.Text;
using Refractored.Controls;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.arquitetura.seletores;

using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.arquitetura.repository.estoque;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.produto;

using CRM.DAO;
using IO = System.IO;

using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.pedido
{
    public partial class PedidoItensActivity : CRMActivity
    {
        /// <summary>
        /// Loads the order types while the tapped box shows its busy state, keeps the list in
        /// listSeletorTipoDeOrdem and opens the popup. Choosing a row sets tipoDeOrdem and the box
        /// text. The last callback only sets tipoDeOrdem back to null and leaves the box text as it
        /// is.
        /// </summary>
        private async void OvTXT_TipoDeOrdem_Click(object sender, EventArgs e)
        {
            var tipoDeOrdemList = await DroidUtils.EditTextTask(async () => await new TipoDeOrdemBO().GetListTipoDeOrdemAsync(true), (EditText)sender);

            listSeletorTipoDeOrdem = tipoDeOrdemList;
            this.abreSeletorPopup<DBNull>(Resource.String.tipo_de_ordem, listSeletorTipoDeOrdem, (View)sender, (s1, e1) =>
            {
                tipoDeOrdem = ObjectTypeHelper.Cast<TipoDeOrdem>(e1.Parent.GetItemAtPosition(e1.Position));
                ((TextView)sender).Text = tipoDeOrdem.Descricao;
            }, () => DBNull.Value, null,
            (s1, e1) =>
            {
                tipoDeOrdem = null;
            });
        }

        /// <summary>
        /// Same flow as the order type picker, for tipoDeVenda and listSeletorTipoDeVenda.
        /// </summary>
        private async void OvTXT_TipoDeVenda_Click(object sender, EventArgs e)
        {
            var tipoDeVendaList = await DroidUtils.EditTextTask(async () => await new TipoDeVendaBO().GetListTipoDeVendaAsync(), (EditText)sender);

            listSeletorTipoDeVenda = tipoDeVendaList;
            this.abreSeletorPopup<DBNull>(Resource.String.tipo_de_venda, listSeletorTipoDeVenda, (View)sender, (s1, e1) =>
            {
                tipoDeVenda = ObjectTypeHelper.Cast<TipoDeVenda>(e1.Parent.GetItemAtPosition(e1.Position));
                ((TextView)sender).Text = tipoDeVenda.Descricao;
            }, () => DBNull.Value, null,
            (s1, e1) =>
            {
                tipoDeVenda = null;
            });
        }

        
        /// <summary>
        /// On losing focus with changed text, the freight distance may first be saved, and the unit
        /// freight is then reloaded. The save happens only when all four conditions hold: the
        /// product is industrialized, the freight-on-industrialized-product rule is on, the order
        /// is not CIF, and the distance box is not empty.
        /// </summary>
        private void OvTXT_DistanciaEntreFilialEntregaEFilialContexto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }


            var val = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = val;
            }
            else
            {
                // valorAtual is shared by every focus handler, so it holds whatever the box that
                // last gained focus contained.
                if (valorAtual.Equals(val))
                { return; }

                if (produto.industrializado && RegraPedido.VALOR_FRETE_NO_PRODUTO_INDUSTRIALIZADO_FRETE_FOB && RegraPedido.pedido.freteCif == false && !string.IsNullOrEmpty(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text))
                {
                    var controleFreteDistancia = new arquitetura.regras.pedido.ControleFreteDistancia();

                    // The origin falls back to the context branch when the product has no origin
                    // branch. For example, idFilialOrigem null with Contexto IDFilial 3 gives
                    // origem 3.
                    controleFreteDistancia.origem = (decimal)(produto.idFilialOrigem != null ? produto.idFilialOrigem : Contexto.Instance.IDFilial);
                    controleFreteDistancia.destino = MobileContext.Instance.getIdLocalFilial();
                    // Convert.ToDecimal parses with the current culture and throws FormatException
                    // on text that is not a number.
                    controleFreteDistancia.distancia = (string.IsNullOrEmpty(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text) ? (decimal?)null : Convert.ToDecimal(ovTXT_DistanciaEntreFilialEntregaEFilialContexto.Text));                    
                    // salvar a distância
                    this.salvaControleFreteDistancia(controleFreteDistancia);
                }

                // Runs on every changed distance, whether or not a record was saved above.
                this.recuperaValorFreteUnitario(true);
            }
        }
        /// <summary>
        /// Only checks the flag and does nothing else.
        /// </summary>
        private void OvTXT_ValorFreteUnitario_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }
        }
        /// <summary>
        /// Fires on each keystroke and on every programmatic write while the flag is false,
        /// reloading the unit freight each time.
        /// </summary>
        private void OvTXT_Quantidade_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }
            this.recuperaValorFreteUnitario(true);
        }
        /// <summary>
        /// Blanks the twelve price, quantity, discount, commission and freight boxes and zeroes the
        /// item's discount, net and total amounts, then lets ControlarComponentes refresh the
        /// widgets. It is called during product selection with naoProcessarEventos already true, so
        /// blanking Quantity does not reach the freight reload in its TextChanged handler.
        /// </summary>
        private void LimparCampos()
        {
            ovTXT_PercentualPremiacao.Text = null;
            ovTXT_ValorPremiacao.Text = null;
            ovTXT_ValorTabela.Text = null;
            ovTXT_Quantidade.Text = null;
            ovTXT_ValorLiquidoUnitario.Text = null;
            ovTXT_ValorComissao.Text = null;
            ovTXT_PercentualComissao.Text = null;
            ovTXT_SubTotal.Text = null;
            ovTXT_PercentualDesconto.Text = null;
            ovTXT_ValorDesconto.Text = null;
            ovTXT_Total.Text = null;
            ovTXT_ValorFreteUnitario.Text = null;

            itemPedido.valorPostergacaoAntecipacao = Decimal.Zero;
            // A null RegraPedido.taxa resets the rate to 0 instead of leaving the previous
            // product's rate.
            itemPedido.taxaPostergacaoAntecipacao = RegraPedido.taxa.GetValueOrDefault();
            itemPedido.valorDesconto = Decimal.Zero;

            itemPedido.valorDescontoUnitario = Decimal.Zero;
            itemPedido.valorLiquidoUnitarioVendedor = Decimal.Zero;
            itemPedido.valorLiquidoUnitario = Decimal.Zero;
            itemPedido.percentualDesconto = Decimal.Zero;
            itemPedido.percentualDescontoFornecedor = Decimal.Zero;
            itemPedido.percentualDescontoAdicional = Decimal.Zero;
            itemPedido.totalSemDesconto = Decimal.Zero;
            itemPedido.total = Decimal.Zero;
            this.ControlarComponentes();
            
        }
        /// <summary>
        /// Needs a selected product. The history for that product and the attendance's partner is
        /// fetched in the background, passing the current item's id. Picking a row copies its net
        /// unit value into the box as currency using configMonetaria, then recalculates from that
        /// value.
        /// </summary>
        private async void OvIB_HistoricoPreco_Click(object sender, EventArgs e)
        {
            if (produto != null)
            {
                await DroidUtils.ExecuteTask(() =>
                {
                    listHistoricoPreco = itemPedidoDAO.findHistoricoPrecoProduto(produto.idProduto, RegraAtendimento.atendimento.idParceiro, itemPedido.idItemPedido);
                });

                this.abreSeletorPopup<DBNull>(Resource.String.historico_preco, listHistoricoPreco, (View)sender, (s1, e1) =>
                {
                    var historicoPrecoClicado = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.pedido.ItemPedido>(e1.Parent.GetItemAtPosition(e1.Position));
                    if (historicoPrecoClicado != null)
                    {
                        ovTXT_ValorLiquidoUnitario.Text = String.Format(configMonetaria, "{0:C}", historicoPrecoClicado.valorLiquidoUnitario);
                    }
                    // CalculaValores runs even when the cast yields null, recalculating from the
                    // unchanged box.
                    this.CalculaValores("valLiq");
                }, () => DBNull.Value);
            }
            else
            {
                // Shown when no product is selected, naming the product field as required.
                DCUtils.MostraMensagem(String.Empty, Resources.GetString(Resource.String.necessario_preenche_campo, Resources.GetString(Resource.String.produto)), DCMessagePosition.Middle);
            }
        }
        /// <summary>
        /// Chamado no clique do botao de quantidade mais (+).
        /// </summary>
        private void OvBT_Mais_Click(object sender, EventArgs e)
        {
            // The rule returns a pair: Item1 tells whether the increase is allowed, and Item2
            // holds the new quantity. On refusal the queued messages are shown and nothing
            // changes.
            var quantidade = RegraItemPedido.MaisQuantidade(ovTXT_Quantidade.Text, produto, PodeExibirMensagemEstoque);

            if (!quantidade.Item1)
            {
                MostrarMensagens();
                return;
            }

            // Set before writing Quantity so that its TextChanged handler skips the freight
            // reload. The reload and recalculation are then run explicitly, with false as their
            // second argument.
            this.naoProcessarEventos = true;
            ovTXT_Quantidade.Text = RegraItemPedido.ajustaUnidadeMedidaQuantidade(quantidade.Item2, produto.quantidadeFracao);

            this.recuperaValorFreteUnitario(false);
            this.CalculaValores("qtde", false);
        }
        /// <summary>
        /// Chamado no clique do botao de quantidade menos (-).
        /// </summary>
        private void OvBT_Menos_Click(object sender, EventArgs e)
        {
            // Unlike the plus button, which passes PodeExibirMensagemEstoque, this passes the
            // literal true.
            var quantidade = RegraItemPedido.MenosQuantidade(ovTXT_Quantidade.Text, produto, true);

            if (!quantidade.Item1)
            {
                MostrarMensagens();
                return;
            }

            this.naoProcessarEventos = true;
            ovTXT_Quantidade.Text = RegraItemPedido.ajustaUnidadeMedidaQuantidade(quantidade.Item2, produto.quantidadeFracao);

            this.recuperaValorFreteUnitario(false);
            this.CalculaValores("qtde", false);
        }

        /// <summary>
        /// Chamado no clique do botao ver disponibilidade da filiais.
        /// </summary>
        private async void OvIB_SelecionarDisponibilidade_Click(object sender, EventArgs e)
        {
            // Shows the stock per branch for the selected product, with payment conditions as a
            // second list.
            if (this.produto != null)
            {
                List<global::com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento> condPags = null;

                List<UsuarioRegistranteExcecoesTabela> list = new UsuarioRegistranteExcecoesTabelaBO().GetListPorUsuario(vendedor.idUsuario);

                // A missing configuration row counts as "0", so the indicator is off unless the
                // stored value is exactly "1".
                bool exibirIndicadorEstoque = "1".Equals(ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.EXIBIR_INDICADOR_ESTOQUE_ITEMPEDIDO)?.valor ?? "0");

                // All branches are shown if the seller may consult stock, or if the seller has no
                // registrant exceptions and the indicator is on. Example: consultaEstoque false
                // with one exception gives false, so the query is restricted.
                bool mostraTodasFiliais = vendedor.consultaEstoque ||
                              ((list != null && list.Count() > 0) ? false : exibirIndicadorEstoque);

                List<global::com.pelnedex.crm.domain.estoque.Estoque> estoqueFilial;
                if (!mostraTodasFiliais)
                {
                    List<long?> idProdutosRegistrantes = new List<long?>();
                    // With exceptions, the query is limited to the products of those registrants.
                    // Without them, the list is null. The list is also null when the product
                    // lookup returns null.
                    if (list != null && list.Count() > 0)
                    {
                        var idsRegistrantes = new ProdutoBO().GetListIDsByIDsRegistrante(list.Select(x => x.IDRegistrante).ToList());
                        idProdutosRegistrantes = idsRegistrantes?.Select(x => (long?)x.IDProduto).ToList();
                    }
                    else { idProdutosRegistrantes = null; }
                     estoqueFilial = await EstoqueRepository.Instance.findEstoqueProdutoAsync(produto.idProduto, null, mostraTodasFiliais, idProdutosRegistrantes);
                }
                else
                    estoqueFilial = await EstoqueRepository.Instance.findEstoqueProdutoAsync(produto.idProduto, null, mostraTodasFiliais);


                condPags = await SeletorRepository.CondicaoDePagamentoAsync(RegraAtendimento.atendimento.dataInicio, RegraPedido.pedido.idLocalFaturamento);
                // A "---" entry with id -1 heads the condition list. Every entry carries the
                // order's current condition id in objeto.
                condPags.Insert(0, new global::com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento { idCondicaoPagamento = -1, descricao = "---" });

                this.abreSeletorPopup<DBNull>(String.Format(Resources.GetString(Resource.String.filial_disponibilidade), MobileContext.Instance.getNomenclaturaFilial(Application.Context.GetString(Resource.String.filial))), estoqueFilial, (View)sender, (s1, e1) =>
                {
                    var estoqueSelecionado = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.estoque.Estoque>(e1.Parent.GetItemAtPosition(e1.Position));
                    // A row with a null quantity sets the product's stock to 0.
                    produto.estoque = (estoqueSelecionado.quantidade == null ? 0 : (decimal)estoqueSelecionado.quantidade);

                    // The delivery branch changes only when the row's payment condition matches
                    // the order's. A null condition on the row is compared as 0.
                    if (estoqueSelecionado.idCondicaoDePagamento.GetValueOrDefault() == RegraPedido.pedido.idCondicaoPagamento)
                    {
                        filialDeEntrega = usuarioFilialDAO.GetPorIDFilial(estoqueSelecionado.idFilial);
                    }
                },
                () => DBNull.Value,
                null,
                null,
                condPags.Select(s => new global::com.pelnedex.crm.domain.consulta.Item { id = s.idCondicaoPagamento, descricao = s.descricao, objeto = RegraPedido.pedido.idCondicaoPagamento }).ToList()
                );
            }
            else
            {
                DCUtils.MostraMensagem(String.Empty, Resources.GetString(Resource.String.necessario_preenche_campo, Resources.GetString(Resource.String.produto)), DCMessagePosition.Middle);
            }
        }

        /// <summary>
        /// On a changed commission percent, the value is checked against the product's maximum
        /// commission and the total text.
        /// </summary>
        private void OvTXT_PercentualComissao_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }

            var val = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = val;
            }
            else
            {
                if (valorAtual.Equals(val))
                { return; }

                var valor = ovTXT_PercentualComissao.Text;
                var percentualMaximoComissao = produto?.comissao;
                var subTotal = ovTXT_Total.Text;
                Tuple<bool, decimal?, decimal> tupleByPercentualComissao = RegraItemPedido.ValidaCampoPercentualComissao(valor, percentualMaximoComissao, subTotal);


                // The validation returns (valid, maximum allowed, commission value). When it
                // fails, the box is set to the maximum if one is given, and the value from the
                // rule is written.
                if (!tupleByPercentualComissao.Item1)
                {
                    decimal? itemMaximoComissao = tupleByPercentualComissao.Item2;

                    if (itemMaximoComissao != null)
                    { ovTXT_PercentualComissao.Text = ((decimal)tupleByPercentualComissao.Item2).ToPercentual(); }

                    var valorComissao = tupleByPercentualComissao.Item3;
                    ovTXT_ValorComissao.Text = String.Format(configMonetaria, "{0:C}", valorComissao);
                }
                // Always runs afterwards. It recomputes the commission value from Total and
                // whatever percent is now in the box, replacing the value written just above.
                ovTXT_ValorComissao.Text = RegraItemPedido.CalculaValorComissao(ovTXT_Total.Text, ovTXT_PercentualComissao.Text);

                this.MostrarMensagens();
            }
        }
        /// <summary>
        /// Same focus pattern; a changed discount percent recalculates with the "percDesconto" key.
        /// </summary>
        private void OvTXT_PercentualDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }

            var val = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = val;
            }
            else
            {
                if (valorAtual.Equals(val))
                { return; }

                this.CalculaValores("percDesconto", true);
            }
        }
        /// <summary>
        /// Same focus pattern; a changed net unit value recalculates with the "valLiq" key.
        /// </summary>
        private void OvTXT_ValorLiquidoUnitario_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }

            var val = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = val;
            }
            else
            {
                if (valorAtual.Equals(val))
                { return; }

                this.CalculaValores("valLiq", true);
            }
        }
        /// <summary>
        /// Same focus pattern; a changed discount amount recalculates with the "valDesc" key.
        /// </summary>
        private void OvTXT_ValorDesconto_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }

            var val = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = val;
            }
            else
            {
                if (valorAtual.Equals(val))
                { return; }

                this.CalculaValores("valDesc", true);
            }
        }
        /// <summary>
        /// Only checks the flag and reacts to nothing.
        /// </summary>
        private void OvTXT_PercentualDescontoFornecedor_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }


        }
        /// <summary>
        /// On a changed quantity, the amounts are recalculated with the "qtde" key.
        /// </summary>
        private void OvTXT_Quantidade_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            if (naoProcessarEventos)
            { return; }

            var val = ((EditText)sender).Text;
            if (e.HasFocus)
            {
                valorAtual = val;
            }
            else
            {
                if (valorAtual.Equals(val))
                { return; }

                // Empty, unparseable or zero text becomes the product's fractional unit, formatted
                // by ToNumero(4), or 0 when that is null. This write also fires the Quantity
                // TextChanged handler, because the flag is false here.
                if (((EditText)sender).Text.ToDecimal().GetValueOrDefault() == 0)
                {
                    ((EditText)sender).Text = produto.quantidadeFracao.GetValueOrDefault().ToNumero(4);
                }
                this.CalculaValores("qtde", true);
            }
        }
        /// <summary>
        /// Tags the box with the delivery branch id. It then loads the products that have a price
        /// table in force for the order's condition, the attendance date and that branch. When
        /// saved searches are enabled and the order has a last search text, the results are
        /// narrowed by that text.
        /// </summary>
        private async void OvTXT_Produto_Click(object sender, EventArgs e)
        {
            ((View)sender).Tag = new JavaObject<long?>(filialDeEntrega?.idFilial);

            if (SalvarConsultaItens && !string.IsNullOrEmpty(RegraPedido.pedido.ultimaConsultaItem))
            {

                listSeletorProduto = await DroidUtils.EditTextTask(async () => await ProdutoRepository.Instance
                    .findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoPedidoAsync(RegraPedido.pedido.ultimaConsultaItem,
                                                                                            RegraPedido.pedido.idCondicaoPagamento,
                                                                                            RegraAtendimento.atendimento.dataInicio,
                                                                                            filialDeEntrega?.idFilial),
                    (EditText)sender
                );
                    
            }
            else { 
                listSeletorProduto = await DroidUtils.EditTextTask(async () => await SeletorRepository.ProdutosVigentesAsync(
                    RegraPedido.pedido.idCondicaoPagamento, 
                    RegraAtendimento.atendimento.dataInicio, 
                    filialDeEntrega?.idFilial),
                    (EditText)sender
                );
            }

            // While the popup is open, the box is disabled and shows an italic "consulting" text.
            // The original text is kept so the closing callback can restore it.
            SetProgressBarIndeterminateVisibility(true);
            var consultando = Html.FromHtml($"<i>{Android.App.Application.Context.GetString(Resource.String.consultando)}</i>");
            ((EditText)sender).Enabled = false;

            var valorOriginal = ((EditText)sender).Text;

            ((EditText)sender).TextFormatted = consultando;
            DroidUtils.consultando = false;

            // The selection callback brackets its work with naoProcessarEventos true and then
            // false, so clearing and filling the fields raises no focus or text handlers. The
            // order matters. The old price item and fields are cleared before the new product is
            // read. The product is initialized before freight, table price, net value and stock
            // are loaded. CalculaValores runs once all of these are in place.
            this.abreSeletorPopup2<DBNull>(Resource.String.produto, 
                this.listSeletorProduto, 
                SalvarConsultaItens, 
                (View)sender, 
                (s1, e1) =>
                {
                    naoProcessarEventos = true;
                    itemTabelaPreco = null;
                    this.LimparCampos();
                    produto = ObjectTypeHelper.Cast<global::com.pelnedex.crm.domain.produto.Produto>(e1.Parent.GetItemAtPosition(e1.Position));
                    ovTXT_Produto.Text = produto.ToString();
                    ovTXT_Embalagem.Text = this.produto.Embalagem;
                    ovTV_Quantidade.Text = GetString(Resource.String.quantidade) + " (" + produto.um_sigla + ")";

                    this.InicializaProduto(produto, RegraPedido.pedido.idCondicaoPagamento);

                    if (produto != null)
                    {
                        this.recuperaValorFreteUnitario(false);
                    }

                    this.controlaCampoTabelaDePreco();
                    this.recuperaValorLiquidoUnitario();
                    this.recuperaDisponibilidadeEstoque();
                    this.CalculaValores("valLiq");
                    controlaCampoDistanciaEntreFilialEntregaEFilialContexto();

                    recuperaDistanciaEntreFilialEntregaEFilialContexto();
                    this.VerificaConfiguracaPedidoMultiselecao();

                    ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Gone;
                    ovTXT_InformacoesProdutoIntegrado.Text = string.Empty;
                    // Validation is prepared again after the integrated-info row is hidden, and
                    // again below after it is shown, so the row's visibility is reflected in the
                    // form's validation.
                    fv.PrepareValidation(FormElements, false, true);
                   
                    var informacoesProdutoIntegrado = new InformacoesProdutoIntegradoBO().GetInformacoesProdutoIntegradoByIDProdutoIDFilial(produto.idProduto, MobileContext.Instance.getIdFilial());
                    // The row is shown only when the info text is neither null nor empty.
                    if (informacoesProdutoIntegrado != null && informacoesProdutoIntegrado.InformacoesProduto != null && informacoesProdutoIntegrado.InformacoesProduto != "")
                    {
                        ovTR_InformacoesProdutoIntegrado.Visibility = ViewStates.Visible;
                        ovTXT_InformacoesProdutoIntegrado.Text = informacoesProdutoIntegrado.InformacoesProduto;
                        fv.PrepareValidation(FormElements, false, true);
                    }

                    naoProcessarEventos = false;
                }, 
                () => DBNull.Value, null, null, null, true,
                (object e4, AdapterView.ItemClickEventArgs a5) =>
                {


                    ((EditText)sender).Text = valorOriginal;
                    // Restores the box text, stops the progress indicator and re-enables the box.
                    SetProgressBarIndeterminateVisibility(false);
                    ((EditText)(sender)).Enabled = true;
                }, enableProgressBar: true);
        }
        /// <summary>
        /// Shows and requires the payment type row only when the order's payment condition exists
        /// and demands a payment type. A condition that is not found hides the row and makes the
        /// field optional.
        /// </summary>
        private void VerificaConfigCondicaoDePagamento()
        {
            var condicaoDePagamento = condicaoDePagamentoDAO.GetPorID(RegraPedido.pedido.idCondicaoPagamento);
            if (condicaoDePagamento != null)
            {
                if (condicaoDePagamento.ObrigarTipoDePagamento)
                {
                    ovTR_TipoDePagamento.Visibility = ViewStates.Visible;
                    ovTXT_TipoDePagamento.attr_isRequired = true;
                }
                else
                {
                    ovTR_TipoDePagamento.Visibility = ViewStates.Gone;
                    ovTXT_TipoDePagamento.attr_isRequired = false;
                }
            }
            else
            {
                ovTR_TipoDePagamento.Visibility = ViewStates.Gone;
                ovTXT_TipoDePagamento.attr_isRequired = false;
            }
        }
    }
}
