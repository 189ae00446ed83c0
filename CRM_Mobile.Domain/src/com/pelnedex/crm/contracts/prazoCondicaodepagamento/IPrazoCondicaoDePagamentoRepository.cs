using System.Collections.Generic;
using com.pelnedex.crm.domain.prazocondicaodepagamento;

namespace com.pelnedex.crm.contracts.prazoCondicaodepagamento
{
	/// <summary>
	/// Contract for reading the payment terms (prazos) that belong to a payment condition.
	/// </summary>
	public interface IPrazoCondicaoDePagamentoRepository 
	{
        /// <returns>
        /// Retorna os prazos da condição de pagamento.
        /// </returns>
        /// <param name='IDCondicaoDePagamento'>
        /// O id da condição de pagamento.
        /// </param>
        /// <param name='IDPrazoCondicaoDePagamento'>
        /// O id do prazo da condição de pagamento.
        /// </param>
        List<PrazoCondicaoDePagamento> findPrazoCondicaoDePagamento(long IDCondicaoDePagamento, long IDPrazoCondicaoDePagamento = -1);

        /// <returns>
        /// Metodo que verifica se exite prazos cadastrados para a condição de pagamento informada
        /// </returns>
        /// <param name='idCondicaoDePagamento'>
        /// O id da cncidação de pagamento
        /// </param>
        bool ExistePrazoCondicaoDePagamento(long idCondicaoDePagamento);
	}
}
