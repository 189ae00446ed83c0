/*
 * Declares stock lookups for a product in synchronous and Task-based forms. Each form can be
 * narrowed by a nullable payment-condition id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.estoque;

namespace com.pelnedex.crm.contracts.estoque
{
    public interface IEstoqueRepository
    {
        decimal findEstoquePorProdutoFilialECondicaoDePagamento(long idProduto, long idFilial, long? idCondicaoDePagamento);
        /// <summary>
        /// The async forms add consultaEstoque and a list of nullable product ids. This one returns
        /// an Estoque, while its synchronous counterpart returns a decimal.
        /// </summary>
        Task<Estoque> findEstoquePorProdutoFilialECondicaoDePagamentoAsync(long idProduto, long idFilial, long? idCondicaoDePagamento, bool consultaEstoque, List<long?> idsProdutosEx);
        List<Estoque> findEstoqueProduto(long idProduto, long? idCondicaoPagamento);
        Task<List<Estoque>> findEstoqueProdutoAsync(long idProduto, long? idCondicaoPagamento, bool consultaEstoque, List<long?> idsProdutosEx);
    }
}
