/*
 * Reads one partner's purchase summary from RESUMOFINANCEIRO: the dates and values of the first,
 * last, second-to-last and largest purchase. The private method writes the SQL into a query
 * object. Each public getter creates a query on the DAO's transaction, fills it through that
 * method, runs it synchronously or asynchronously, and disposes it when the using block ends.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerPVPedidoDetalheProdutorComprasDAO : AbstractDAO<ContainerPVPedidoDetalheProdutorCompras>
    {
        public ContainerPVPedidoDetalheProdutorComprasDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PrepareSQLContainerPVPedidoDetalheProdutorCompras(ISQLQuery oSQL, long IDParceiro)
        {
             // CASE ranks rows with a null DATAULTIMAATUALIZACAO as 1 and dated rows as 0, so
             // undated rows sort last; newer updates come first and LIMIT 1 keeps a single row.
             // Given rows updated on two dates plus one undated row, the later dated row is
             // returned; an undated row is returned only when it is the partner's only row.
             oSQL.SQL = $@"SELECT DATAPRIMEIRACOMPRA,
                                 VALORPRIMEIRACOMPRA,
                                 DATAULTIMACOMPRA, 
                                 VALORULTIMACOMPRA,
                                 DATAPENULTIMACOMPRA,
                                 VALORPENULTIMACOMPRA,
                                 DATAMAIORCOMPRA, 
                                 VALORMAIORCOMPRA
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
        public List<ContainerPVPedidoDetalheProdutorCompras> GetListPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorCompras(oSQL, IDParceiro);
                return oSQL.Open<ContainerPVPedidoDetalheProdutorCompras>();
            }
        }

        public async Task<List<ContainerPVPedidoDetalheProdutorCompras>> GetListPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorCompras(oSQL, IDParceiro);
                return await oSQL.OpenAsync<ContainerPVPedidoDetalheProdutorCompras>();
            }
        }
    }
}
