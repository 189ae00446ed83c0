/*
 * Reads one partner's title statistics from RESUMOFINANCEIRO. These are counts of anticipated,
 * late, punctual, pending and overdue titles and of returned cheques, the balances receivable and
 * overdue, and the largest anticipation and delay. The private method writes the SQL into a query
 * object. The sync and async getters each open a query on the DAO's transaction, fill it through
 * that method, run it and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerPVPedidoDetalheProdutorTitulosDAO : AbstractDAO<ContainerPVPedidoDetalheProdutorTitulos>
    {
        public ContainerPVPedidoDetalheProdutorTitulosDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PrepareSQLContainerPVPedidoDetalheProdutorTitulos(ISQLQuery oSQL, long IDParceiro)
        {
             // The CASE puts rows with a null DATAULTIMAATUALIZACAO after dated rows (1 versus 0),
             // the newest update comes first, and LIMIT 1 keeps only that row. With two dated
             // summaries and one undated, the later dated one is read.
             oSQL.SQL = $@"SELECT NUMEROTITULOSANTECIPADOS, 
                                 NUMERODETITULOSATRASADOS, 
                                 NUMERODETITULOSPONTUAIS,
                                 NUMERODETITULOSPENDENTES, 
                                 NUMERODETITULOSVENCIDOS, 
                                 NUMEROCHEQUESDEVOLVIDOS, 
                                 SALDODETITULOSARECEBER, 
                                 SALDODETITULOSVENCIDOS, 
                                 MAIORANTECIPACAO, 
                                 MAIORATRASODETITULO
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
        public List<ContainerPVPedidoDetalheProdutorTitulos> GetListPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorTitulos(oSQL, IDParceiro);
                return oSQL.Open<ContainerPVPedidoDetalheProdutorTitulos>();
            }
        }

        public async Task<List<ContainerPVPedidoDetalheProdutorTitulos>> GetListPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorTitulos(oSQL, IDParceiro);
                return await oSQL.OpenAsync<ContainerPVPedidoDetalheProdutorTitulos>();
            }
        }
    }
}
