/*
 * Reads payment-condition exceptions for a grid, each with its validity dates and the description
 * of the payment condition it refers to.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ContainerBuscaPVExcecaoCondicaoPagamentoDAO :AbstractDAO<ContainerBuscaPVExcecaoCondicaoPagamento>
    {

		public ContainerBuscaPVExcecaoCondicaoPagamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
			: base(TransactionDB, Controller)
		{
		}

		#region ContainerBuscaPngexcecaocondicaopagto

		/// <summary>
		/// Returns every exception without filter or ordering. The INNER JOIN drops exceptions
		/// whose PVCONDICAOPAGAMENTO row is missing, and the condition's DESCRICAO arrives under
		/// the alias CONDICAOPAGAMENTO. No branch or business-group filter is applied.
		/// </summary>
		public async Task<List<ContainerBuscaPVExcecaoCondicaoPagamento>> GetListParaGridPVExcecaoCondicaoPagamentoAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT ECP.IDPVEXCECAOCONDICAOPAGAMENTO,
	                                 ECP.IDPVCONDICAOPAGAMENTO,
	                                 ECP.DATAINICIOVIGENCIA,
	                                 ECP.DATAFIMVIGENCIA,
	                                 CP.DESCRICAO AS CONDICAOPAGAMENTO
                                FROM PVEXCECAOCONDICAOPAGAMENTO ECP
	                            INNER JOIN PVCONDICAOPAGAMENTO CP ON CP.IDPVCONDICAOPAGAMENTO = ECP.IDPVCONDICAOPAGAMENTO ";


                return await oSQL.OpenAsync<ContainerBuscaPVExcecaoCondicaoPagamento>();

            }
        }

        #endregion ContainerBuscaPngexcecaocondicaopagto

    }
}
