/*
 * Extends IRepository for CondicaoDePagamento with searches filtered by date, local, tabela de
 * preço, usuario and tipo de negociação.
 */
using com.pelnedex.crm.domain.condicaopagamento;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.condicaopagamento
{
    /// <summary>
    /// Contrato com o banco para a entidade condicao de pagamento
    /// </summary>
    public interface ICondicaoPagamentoRepository : IRepository<CondicaoDePagamento>
    {
        /// <summary>
        /// restringeFilial defaults to false and exists only in this sync form. The async version
        /// below takes just the date and the local.
        /// </summary>
        List<CondicaoDePagamento> findCondicaoDePagamento(DateTime? dataAtendimento, long? idLocalFaturamento, bool restringeFilial = false);
        Task<List<CondicaoDePagamento>> findCondicaoDePagamentoAsync(DateTime? dataAtendimento, long? idLocalFaturamento);
        /// <summary>
        /// The parameter casing differs from the methods above (IDLocalFaturamento against
        /// idLocalFaturamento), which matters only to callers who use named arguments.
        /// </summary>
        Task<List<CondicaoDePagamento>> findCondicaoDePagamentoPorTabelaPrecoAsync(DateTime? dataAtendimento, long? IDLocalFaturamento, long IDTabelaPreco, long idFilialEntrega, long idProduto);
        List<CondicaoDePagamento> findCondicaoDePagamentoPadraoPorUsuario(long? idUsuario, string descricao, DateTime? dataAtendimento);

        Task<List<CondicaoDePagamento>> findCondicaoDePagamentooPorTipoNegociacaoCondicaoTabelaPreco(long IDTipoDeNegociacao);
    }
}
