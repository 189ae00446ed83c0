/*
 * Fills the detail screen for one item of a multi-selection order. The item is either reloaded
 * from its repository when an id is given, or taken from a new item passed in through
 * SharedObjects. For a new item, the code picks the matching price table entry from the item's
 * nested payment conditions and works out a per-unit postponement charge and, when freight is
 * enabled, a per-unit freight charge. It then builds the selected lookup objects, falling back to
 * the order-level values on RegraPedidoMultiSelecao.pedidoMultiSelecao, and writes their
 * descriptions into the ovTXT_ fields. Last, it loads the sibling items and configuration and
 * calls the class's validation, total and component-state methods.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.repository.faixaprecofrete;
using com.pelnedex.crm.arquitetura.repository.itemtabelapreco;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.regras.pedido;
using com.pelnedex.crm.domain.banco;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM;
using CRM.DAO;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using CRM.Regras.regras;
using System.Collections.Generic;
using System.Linq;
using Entidades = CRM.Entidades.entidades;
using CondicaoDePagamento = com.pelnedex.crm.domain.condicaopagamento.CondicaoDePagamento;
using Local = com.pelnedex.crm.domain.local.Local;
using Safra = com.pelnedex.crm.domain.safra.Safra;
using UsuarioFilial = com.pelnedex.crm.domain.usuariofilial.UsuarioFilial;
using BancoCooperativa = com.pelnedex.crm.domain.banco.BancoCooperativa;

namespace com.pelnedex.crm.activities.pedidomultiselecao
{
    public partial class MultiSelecaoDetalhadoActivity : CRMActivity
    {
        /// <summary>
        /// Every step runs inside one try block, so a failure at any point stops the load and
        /// leaves the fields filled so far on screen.
        /// </summary>
        private async Task CarregarDados()
        {
            try
            {
                // A non-null idItemPedidoMultiSelecao means an existing item is being edited. Null
                // means a new item is being prepared from the shared object.
                if (idItemPedidoMultiSelecao != null)
                {
                    itemPedidoMultiSelecao = ItemPedidoMultiSelecaoRepository.Instance.findItemPedidoMultiSelecao((long)idItemPedidoMultiSelecao);
                    var tabela = await TabelaPrecoRepository.Instance.findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedidoAsync(itemPedidoMultiSelecao.idProduto, itemPedidoMultiSelecao.idCondicaoDePagamento);
                    // If no entry in the returned tables has this idItemTabelaDePreco,
                    // itemTabelaDePreco becomes null. Its first use further down then throws, and
                    // the catch turns that into a message.
                    itemTabelaDePreco = tabela.Where(s => s.IDItemTabelaDePreco == idItemTabelaDePreco).FirstOrDefault();
                }
                else
                {
                    itemPedidoMultiSelecao = SharedObjects.Instance.Get<ItemPedidoMultiSelecao>();
                    // Flattens condition → price tables → table items and keeps the first entry
                    // that matches both the item-table id and the payment condition id. The same
                    // item-table id can appear under more than one condition.
                    itemTabelaDePreco = itemPedidoMultiSelecao.listCondicaoPagamento.SelectMany(s => s.listTabelaPreco.SelectMany(s2 => s2.listItemTabelaPreco)).Where(s => s.IDItemTabelaDePreco == idItemTabelaDePreco && s.idCondicaoDePagamento == idCondicaoDePagamento).FirstOrDefault();

                    // The entry found in the nested lists is given the product id here. The
                    // postponement lookup and the product lookup below both read idProduto from
                    // this entry.
                    itemTabelaDePreco.idProduto = itemPedidoMultiSelecao.idProduto;

                    // With no payment condition (id 0 or below), neither postponement nor freight
                    // is computed. Those values stay as they came in on the shared object.
                    if (itemTabelaDePreco.idCondicaoDePagamento > 0)
                    {

                        var condicao = CondicaoDePagamentoRepository.Instance.GetPostergacaoAntecipacao(itemTabelaDePreco.idCondicaoDePagamento, itemTabelaDePreco.idProduto);

                        // A charge is computed only when a condition was found and neither
                        // calculoCompostoPostergacao nor CalculoPostergacaoNaoCalcula is set. All
                        // other cases fall to the branch that zeroes both values.
                        if (condicao != null && !condicao.calculoCompostoPostergacao && !condicao.CalculoPostergacaoNaoCalcula)
                        {
                            if (condicao.CalculoPostergacaoNaoCalcula || condicao.calculoCompostoPostergacao)
                            {
                                itemPedidoMultiSelecao.TaxaPostergacao = 0;
                                itemPedidoMultiSelecao.ValorPostergacaoUnitario = 0;
                            }
                            else
                            {
                                // The rate is taken in order of precedence: the condition-specific
                                // rate first, then the class rate, then the general
                                // acrescimoPostergacao.
                                if (condicao.acrescimoPostergacaoCondicao != null)
                                {
                                    itemPedidoMultiSelecao.TaxaPostergacao = condicao.acrescimoPostergacaoCondicao;
                                }
                                else if (condicao.acrescimoPostergacaoClasse != null)
                                {
                                    itemPedidoMultiSelecao.TaxaPostergacao = condicao.acrescimoPostergacaoClasse;
                                }
                                else
                                {
                                    itemPedidoMultiSelecao.TaxaPostergacao = condicao.acrescimoPostergacao;
                                }

                                // The average number of days until due, used as the exponent in
                                // months below.
                                var nrDiasParaCalcularPostergacao = CondicaoDePagamentoRepository.Instance.GetMediaDiasVencimento(itemTabelaDePreco.idCondicaoDePagamento);

                                // A null rate counts as 0, which makes the postponement value
                                // below 0.
                                var taxaPostergacaoTmp = itemPedidoMultiSelecao.TaxaPostergacao.GetValueOrDefault();

                                var aux = Convert.ToDecimal(nrDiasParaCalcularPostergacao / 30);

                                // Compounds the monthly rate over the months, rounds the factor to
                                // 4 decimals and applies the result as a percentage of the table
                                // price. Example: rate 2, 60 days, price 150 gives 1.02^2 =
                                // 1.0404, then 0.0404 × 100 = 4.04, then 4.04 × 1.5 = 6.06 per
                                // unit.
                                var valorPostergacaoUnitario = (Math.Round(Convert.ToDecimal(Math.Pow((double)Convert.ToDecimal(((taxaPostergacaoTmp / 100) + 1)), Convert.ToDouble(aux))), 4) - 1) * 100 * (itemTabelaDePreco.preco / 100);

                                itemPedidoMultiSelecao.ValorPostergacaoUnitario = valorPostergacaoUnitario;
                            }

                        }
                        else
                        {
                            itemPedidoMultiSelecao.TaxaPostergacao = 0;
                            itemPedidoMultiSelecao.ValorPostergacaoUnitario = 0;
                        }
                        // When freight is disabled, or the order's delivery distance is 0 or less,
                        // ValorFreteUnitario is left unchanged rather than zeroed.
                        if (habilitarFrete)
                        {
                            if (RegraPedidoMultiSelecao.pedidoMultiSelecao.DistanciaEntrega > 0)
                            {
                                // Looks up the freight price band for this condition and price
                                // table. With no band, freight becomes 0.
                                var faixaPrecoFrete = FaixaPrecoFreteRepository.Instance.findFaixaPrecoFretePorDistanciaLimitada(itemTabelaDePreco.idCondicaoDePagamento, itemTabelaDePreco.IDTabelaDePreco);
                                if (faixaPrecoFrete != null)
                                {
                                    var produto = ProdutoRepository.Instance.GetPorID(itemTabelaDePreco.idProduto);
                                    // Freight is charged only for products whose tipoFrete equals
                                    // 9. It is the band price times the number of whole ValorFinal
                                    // steps in the distance. Example: distance 250, ValorFinal
                                    // 100, price 5 gives truncate(2.5) = 2, so 10 per unit.
                                    if (produto != null && produto.tipoFrete == 9)
                                        itemPedidoMultiSelecao.ValorFreteUnitario = faixaPrecoFrete.preco * Math.Truncate((decimal)RegraPedidoMultiSelecao.pedidoMultiSelecao.DistanciaEntrega / faixaPrecoFrete.ValorFinal.Value);
                                    else
                                        itemPedidoMultiSelecao.ValorFreteUnitario = 0;
                                }
                                else
                                {
                                    itemPedidoMultiSelecao.ValorFreteUnitario = 0;
                                }
                            }
                        }
                    }
                    // Items built from the shared object get -1 as their id. Items reloaded from
                    // the repository keep their stored id.
                    itemPedidoMultiSelecao.idItemPedidoMultiSelecao = -1;
                }
                
                produto = new ProdutoBO().Get(itemPedidoMultiSelecao.idProduto);

                // A condition id of 0 is stored as -1. The sibling-item query below uses the same
                // convention.
                condicaoDePagamento = new CondicaoDePagamento { idCondicaoPagamento = itemTabelaDePreco.idCondicaoDePagamento == 0 ? -1 : itemTabelaDePreco.idCondicaoDePagamento, descricao = itemTabelaDePreco.descricaoCondicaoDePagamento, financiamentoObrigatorio = itemTabelaDePreco.financiamentoObrigatorioCondicaoDePagamento };
                ovTXT_CondicaoPagamento.Text = condicaoDePagamento?.descricao;

                // Uses the item's own delivery place when its id is non-zero, otherwise the
                // order-level place. The description falls back separately whenever the item's
                // description is null or empty.
                localDeEntrega = new Local { idLocal = itemPedidoMultiSelecao.idLocalEntrega != 0 ? itemPedidoMultiSelecao.idLocalEntrega : RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdLocalEntrega, descricao = string.IsNullOrEmpty(itemPedidoMultiSelecao?.descricaoLocalEntrega) ? RegraPedidoMultiSelecao.pedidoMultiSelecao.pedDescricaoLocalEntrega : itemPedidoMultiSelecao?.descricaoLocalEntrega };
                ovTXT_LocalEntrega.Text = localDeEntrega?.descricao;

                // The item's safra is used when set and not -1. Otherwise the order-level safra is
                // used only if requerSafra is true, else -1. requerSafra is refreshed further
                // down, so this line uses the value it held before this call.
                safra = new Safra { idSafra = itemPedidoMultiSelecao.idSafra.GetValueOrDefault(-1) != -1 ? itemPedidoMultiSelecao.idSafra.GetValueOrDefault(-1) : ((requerSafra == true) ? RegraPedidoMultiSelecao.pedidoMultiSelecao.idSafra_Itens ?? -1 : -1), descricao = string.IsNullOrEmpty(itemPedidoMultiSelecao.descricaoSafra) ? (requerSafra == true) ? RegraPedidoMultiSelecao.pedidoMultiSelecao.descricaoSafra_Itens : null : itemPedidoMultiSelecao.descricaoSafra };
                ovTXT_Safra.Text = safra.descricao;

                // A branch id of 0 falls back to the order's idFilialEntrega_itens. An empty
                // description falls back to the order's branch description.
                filialDeEntrega = new UsuarioFilial() { idFilial = itemPedidoMultiSelecao.idFilialEntrega == 0 ? RegraPedidoMultiSelecao.pedidoMultiSelecao.idFilialEntrega_itens : itemPedidoMultiSelecao.idFilialEntrega, descricao = string.IsNullOrEmpty(itemPedidoMultiSelecao?.descricaoFilialEntrega) ? RegraPedidoMultiSelecao.pedidoMultiSelecao.descricaoFilialEntrega_itens : itemPedidoMultiSelecao?.descricaoFilialEntrega };
                ovTXT_FilialEntrega.Text = filialDeEntrega.descricao;

                // Delivery date order of choice: the item's date, then the order-level item date,
                // then today's date. Today's date is used only for products that do not require
                // fertilizer data. Otherwise the field is left as it was.
                if (itemPedidoMultiSelecao.dataEntrega != null)
                {
                    ovTXT_DataEntrega.Text = itemPedidoMultiSelecao.dataEntrega.Value.ToShortDateString();
                }
                else
                {
                    if (RegraPedidoMultiSelecao.pedidoMultiSelecao.dataEntrega_Itens != null)
                    {
                        ovTXT_DataEntrega.Text = RegraPedidoMultiSelecao.pedidoMultiSelecao.dataEntrega_Itens.Value.ToShortDateString();
                    }
                    else
                    {
                        if (!produto.RequerDadosDeFertilizante)
                            ovTXT_DataEntrega.Text = Contexto.Instance.DataHoraAtual.ToShortDateString() ;
                    }
                }

                // The month/year delivery text is shown only for products that require fertilizer
                // data.
                if (itemPedidoMultiSelecao?.dataEntregaMesAno != null && produto.RequerDadosDeFertilizante)
                {
                    ovTXT_DataEntregaMesAno.Text = itemPedidoMultiSelecao.dataEntregaMesAno;
                }
                // Each optional code below is wrapped in a lookup object only when present. When
                // absent, the field keeps whatever object it already held, and the text shows that
                // object's description.
                if (itemPedidoMultiSelecao?.quinzena != null)
                    _quinzena = new EntidadeGenerica() { ChaveInt = itemPedidoMultiSelecao?.quinzena ?? -1, ValorString = ((Quinzena)itemPedidoMultiSelecao?.quinzena).GetEnumDescription() };
                ovTXT_Quinzena.Text = _quinzena?.ValorString;

                if (itemPedidoMultiSelecao?.TipoDeOrdem != null)
                    tipoDeOrdem = new EntidadeGenerica() { ChaveInt = itemPedidoMultiSelecao?.TipoDeOrdem ?? -1, ValorString = ((CRM.Entidades.enums.TipoDeOrdem)itemPedidoMultiSelecao?.TipoDeOrdem).GetEnumDescription() };
                ovTXT_TipoOrdem.Text = tipoDeOrdem?.ValorString;

                if (itemPedidoMultiSelecao.IDEmbalagem != null)
                    Embalagem = new Embalagem() { IDEmbalagem = itemPedidoMultiSelecao?.IDEmbalagem ?? -1, Descricao = itemPedidoMultiSelecao?.Embalagem };
                ovTXT_Embalagem.Text = Embalagem?.Descricao;

                if (itemPedidoMultiSelecao.IDTipoDocumentoCobranca != null)
                    TipoDocumentoCobranca = new Tipodocumentocobranca() { idtipodocumentocobranca = itemPedidoMultiSelecao?.IDTipoDocumentoCobranca ?? -1, Descricao = itemPedidoMultiSelecao?.TipoDocumentoCobranca };
                ovTXT_FormaPagamento.Text = TipoDocumentoCobranca?.Descricao;

                if (itemPedidoMultiSelecao?.TipoDeEntrega != null)
                    tipoDeEntrega = new EntidadeGenerica() { ChaveInt = itemPedidoMultiSelecao?.TipoDeEntrega ?? -1, ValorString = ((PVFreteTipo)itemPedidoMultiSelecao?.TipoDeEntrega).GetEnumDescription() };
                ovTXT_TipoEntrega.Text = tipoDeEntrega?.ValorString;

                ovTXT_Contato.Text = itemPedidoMultiSelecao.Contato;
                ovTXT_RA.Text = itemPedidoMultiSelecao.receituarioAgronomico;
                ovTXT_Obervacao.Text = itemPedidoMultiSelecao.observacao;

                // quantidadeCasasDecimais is set from configuration further down, so the quantity
                // here is formatted with the value it held before this call.
                ovTXT_Quantidade.Text = (itemPedidoMultiSelecao?.quantidade.ToNumero(quantidadeCasasDecimais) ?? itemPedidoMultiSelecao.quantidadeFracaoProduto.ToNumero(quantidadeCasasDecimais));

                // A new item shows table price plus freight plus postponement per unit. An
                // existing item shows its stored valorLiquidoUnitario, formatted as currency with
                // configMonetaria.
                ovTXT_Preco.Text = string.Format(configMonetaria, "{0:C}", idItemPedidoMultiSelecao == null ? (itemTabelaDePreco.preco + (itemPedidoMultiSelecao?.ValorFreteUnitario ?? 0) + (itemPedidoMultiSelecao?.ValorPostergacaoUnitario ?? 0)) : itemPedidoMultiSelecao?.valorLiquidoUnitario);
                ovTXT_PercentualDescontoFornecedor.Text = itemPedidoMultiSelecao.percentualDescontoFornecedor.ToPercentual();
                ovTXT_PercentualDescontoAlcada.Text = itemPedidoMultiSelecao.percentualDesconto.ToPercentual();
                ovTXT_PercentualDescontoAdicional.Text = itemPedidoMultiSelecao.percentualDescontoAdicional.ToPercentual();
                ovTXT_DataPrevisaoEntrega.Text = itemPedidoMultiSelecao.DataPrevisaoEntrega?.ToShortDateString();
                tipoDeVenda = new TipoDeVenda { IdTipoDeVenda = itemPedidoMultiSelecao.IDTipoDeVenda ?? RegraPedidoMultiSelecao.pedidoMultiSelecao.pedIdTipoDeVenda, Descricao = string.IsNullOrEmpty(itemPedidoMultiSelecao?.descricaoTipoDeVenda) ? RegraPedidoMultiSelecao.pedidoMultiSelecao.pedDescricaoTipoDeVenda : itemPedidoMultiSelecao?.descricaoTipoDeVenda };
                ovTXT_TipoVenda.Text = tipoDeVenda?.Descricao;
                if (itemPedidoMultiSelecao.IDTipoDeOrdem != null)
                    tipoDeOrdemConf = new Entidades.TipoDeOrdem { IdTipoDeOrdem = itemPedidoMultiSelecao.IDTipoDeOrdem ?? -1, Descricao = itemPedidoMultiSelecao.descricaoTipoDeOrdem };
                ovTXT_TipoOrdemConf.Text = tipoDeOrdemConf?.Descricao;
                ovTXT_NumeroProjeto.Text = itemPedidoMultiSelecao?.numeroDoProjeto;
                if (itemPedidoMultiSelecao.IDTipoDeProfissional != null)
                    tipoDeProfissional = new TipoDeProfissional { IdTipoDeProfissional = itemPedidoMultiSelecao.IDTipoDeProfissional ?? -1, Descricao = itemPedidoMultiSelecao.descricaoTipoDeProfissional };
                ovTXT_TipoProfissional.Text = tipoDeProfissional?.Descricao;

                ovTXT_NomeProfissional.Text = itemPedidoMultiSelecao?.nomeDoProfissional;
                if (itemPedidoMultiSelecao.IDTipoDePagamento != null)
                    tipoDePagamento = new TipoDePagamento { IdTipoDePagamento = itemPedidoMultiSelecao.IDTipoDePagamento ?? -1, Descricao = itemPedidoMultiSelecao.descricaoTipoDePagamento };
                ovTXT_TipoPagamento.Text = tipoDePagamento?.Descricao;
                if (itemPedidoMultiSelecao.idBancoCooperativa != null)
                    bancoCooperativa = new BancoCooperativa { idBancoCooperativa = itemPedidoMultiSelecao.idBancoCooperativa ?? -1, codigo = itemPedidoMultiSelecao.idCodigoBancoCooperativa };
                ovTXT_Banco.Text = bancoCooperativa?.codigo;
                if (itemPedidoMultiSelecao.idModalidadeFinanciamento != null)
                    modalidadeFinanciamento = new domain.modalidadefinanciamento.ModalidadeFinanciamento { idModalidadeFinanciamento = itemPedidoMultiSelecao.idModalidadeFinanciamento ?? -1, descricao = itemPedidoMultiSelecao.descricaoModalidadeFinanciamento };
                ovTXT_ModalidadeFinanciamento.Text = modalidadeFinanciamento?.descricao;
                ovTXT_PercentualFinanciamento.Text = itemPedidoMultiSelecao.percentualFinanciamento.ToPercentual();
                ovTXT_PercentualTroca.Text = itemPedidoMultiSelecao.percentualTroca.ToPercentual();

                // Keeps the same unit value as the displayed price, passed through ToNumero with 5
                // decimals, for use by the later calculations.
                valorUnitarioReal = (idItemPedidoMultiSelecao == null ? (decimal?)(itemTabelaDePreco.preco + (itemPedidoMultiSelecao?.ValorFreteUnitario ?? 0) + (itemPedidoMultiSelecao?.ValorPostergacaoUnitario ?? 0)) : itemPedidoMultiSelecao?.valorLiquidoUnitario).ToNumero(5);

                // A fraction quantity of 0 is replaced with 1, so the steps after this never see
                // 0.
                itemPedidoMultiSelecao.quantidadeFracaoProduto = itemPedidoMultiSelecao.quantidadeFracaoProduto == 0 ? 1 : itemPedidoMultiSelecao.quantidadeFracaoProduto;
                // Loads the other items of the same order that use this price table entry and
                // condition, with condition 0 sent as -1 as above.
                listItemPedidoMultiSelecao = await ItemPedidoMultiSelecaoRepository.Instance.findItensPedidoMultiSelecaoPorPedidoMultiSelecaoETabelaPrecoAsync(itemPedidoMultiSelecao.idPedidoMultiSelecao, idItemTabelaDePreco, idCondicaoDePagamento == 0 ? -1 : idCondicaoDePagamento);
                // The title is "item | condition| table". The condition part and its bar are
                // dropped when the condition has no description.
                ovTXT_DialogTitulo.Text = itemPedidoMultiSelecao.descricao + " | " + (!itemTabelaDePreco.descricaoCondicaoDePagamento.IsNullOrEmpty() ? itemTabelaDePreco.descricaoCondicaoDePagamento + "|" : string.Empty) + " " + itemTabelaDePreco.descricao;
                
                requerSafra = await ProdutoRepository.Instance.ProdutoRequerSafraAsync(itemPedidoMultiSelecao.idProduto);

                ovCB_Troca.Checked = itemPedidoMultiSelecao.troca;

                var conf = ConfiguracaoRepository.Instance.GetConfiguracao("QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO");
                // Without the QUANTIDADE_CASAS_DECIMAIS_PEDIDOMULTISELECAO setting, 4 decimal
                // places are used. Otherwise the setting's text is converted through the
                // CasasDecimais enum.
                quantidadeCasasDecimais = conf == null ? 4 : (int)DCConfiguracoesMonetarias.StringToEnum<CasasDecimais>(conf.valor);
                // These calls run only after every field above is filled. The configuration check
                // is awaited before the payment-condition check, the total calculation and the
                // enabling of components.
                await VerificaConfiguracaPedidoMultiselecao();
                VerificaConfigCondicaoDePagamento();
                CalcularTotal(true);
                ControlaComponentes();
                DroidUtils.ClearFocus();
            }
            catch (Exception ex)
            {
                // The error text is shown centered on screen and is not rethrown, so the caller
                // continues as if the load had finished.
                DroidUtils.MostraMensagem(ex.Message, GravityFlags.Center);
            }
        }
    }
}
