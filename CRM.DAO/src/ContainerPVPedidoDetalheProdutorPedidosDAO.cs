/*
 * Reads one partner's order summary from RESUMOFINANCEIRO: the dates and values of the first,
 * last, second-to-last and largest order. The private method writes the SQL into a query object.
 * Each public getter creates a query on the DAO's transaction, fills it through that method, runs
 * it synchronously or asynchronously, and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerPVPedidoDetalheProdutorPedidosDAO : AbstractDAO<ContainerPVPedidoDetalheProdutorPedidos>
    {
        public ContainerPVPedidoDetalheProdutorPedidosDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PrepareSQLContainerPVPedidoDetalheProdutorPedidos(ISQLQuery oSQL, long IDParceiro)
        {
             // The CASE gives undated rows 1 and dated rows 0, so a row with a null
             // DATAULTIMAATUALIZACAO comes last; the newest update is next and LIMIT 1 keeps one
             // row. With rows updated on two dates plus an undated one, the later dated row wins;
             // the undated one is returned only when it is the only row.
             oSQL.SQL = $@"SELECT DATAPRIMEIROPEDIDO,
                                 VALORPRIMEIROPEDIDO,
                                 DATAULTIMOPEDIDO,
                                 VALORULTIMOPEDIDO,
                                 DATAPENULTIMOPEDIDO,
                                 VALORPENULTIMOPEDIDO,
                                 DATAMAIORPEDIDO,
                                 VALORMAIORPEDIDO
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
        /// Because of LIMIT 1, the list holds at most one element.
        /// </summary>
        public List<ContainerPVPedidoDetalheProdutorPedidos> GetListPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorPedidos(oSQL, IDParceiro);
                return oSQL.Open<ContainerPVPedidoDetalheProdutorPedidos>();
            }
        }

        public async Task<List<ContainerPVPedidoDetalheProdutorPedidos>> GetListPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorPedidos(oSQL, IDParceiro);
                return await oSQL.OpenAsync<ContainerPVPedidoDetalheProdutorPedidos>();
            }
        }
    }
}
