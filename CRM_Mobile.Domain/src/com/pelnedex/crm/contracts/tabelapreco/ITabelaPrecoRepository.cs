/*
 * Declares lookups of ItemTabelaPreco by product, optionally narrowed by a price table id or a
 * payment condition id, plus a Task-returning lookup of TabelaDePreco by negotiation type. The
 * payment-condition lookup comes in synchronous and Task-returning forms with identical
 * parameters.
 */
using com.pelnedex.crm.domain.itemtabelapreco;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.tabelapreco;

namespace com.pelnedex.crm.contracts.tabelapreco
{
    public interface ITabelaPrecoRepository
    {
        Task<List<ItemTabelaPreco>> findTabelaPrecoPorVendedorProdutoAsync(long idProduto, long? idTabelaPreco = null);
        List<ItemTabelaPreco> findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedido(long idProduto, long? idCondicaoDePagamento);
        Task<List<ItemTabelaPreco>> findTabelaPrecoPorVendedorProdutoCondicaoDePagamentoPedidoAsync(long idProduto, long? idCondicaoDePagamento);
        Task<List<TabelaDePreco>> findTabelaPrecoPorTipoNegociacaoCondicaoTabelaPreco(long IDTipoDeNegociacao);
    }
}
