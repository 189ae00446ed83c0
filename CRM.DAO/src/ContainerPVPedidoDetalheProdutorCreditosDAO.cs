/*
 * Reads one partner's credit figures from RESUMOFINANCEIRO: the value available for sale and the
 * totals of titles payable and receivable. The private method sets the SQL on a query object. The
 * sync and async getters each open a query on the DAO's transaction, fill it through that method,
 * run it and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerPVPedidoDetalheProdutorCreditosDAO : AbstractDAO<ContainerPVPedidoDetalheProdutorCreditos>
    {
        public ContainerPVPedidoDetalheProdutorCreditosDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PrepareSQLContainerPVPedidoDetalheProdutorCredito(ISQLQuery oSQL, long IDParceiro)
        {
             // Undated rows sort after dated ones through the CASE (1 versus 0), then the newest
             // DATAULTIMAATUALIZACAO comes first, and LIMIT 1 keeps only that row. With summaries
             // dated on two days plus one undated, the later dated one is read.
             oSQL.SQL = $@"SELECT VALORDISPONIVELVENDA,             
                                 VALORTITULOSAPAGAR, 
                                 VALORTITULOSARECEBER
                            FROM RESUMOFINANCEIRO
                            WHERE IDPARCEIRO = {IDParceiro}
                            ORDER BY (CASE
                                WHEN DATAULTIMAATUALIZACAO IS NULL THEN 1 
                                ELSE 0 
                                END), 
                                DATAULTIMAATUALIZACAO DESC
                            LIMIT 1";
        }

        /// <summary>
        /// Because of LIMIT 1, the returned list has zero or one element.
        /// </summary>
        public List<ContainerPVPedidoDetalheProdutorCreditos> GetListPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorCredito(oSQL, IDParceiro);
                return oSQL.Open<ContainerPVPedidoDetalheProdutorCreditos>();
            }
        }

        public async Task<List<ContainerPVPedidoDetalheProdutorCreditos>> GetListPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorCredito(oSQL, IDParceiro);
                return await oSQL.OpenAsync<ContainerPVPedidoDetalheProdutorCreditos>();
            }
        }
    }
}
