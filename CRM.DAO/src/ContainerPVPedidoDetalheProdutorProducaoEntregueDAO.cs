/*
 * Lists one partner's delivered-production history per crop from HISTORICOPRODUCAOENTREGUE, giving
 * the crop description and three yearly values. A private method writes the SQL. The sync and
 * async getters each create a query on the DAO's transaction, fill it through that method, run it
 * and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
   public class ContainerPVPedidoDetalheProdutorProducaoEntregueDAO : AbstractDAO<ContainerPVPedidoDetalheProdutorProducaoEntregue>
    {
        public ContainerPVPedidoDetalheProdutorProducaoEntregueDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PrepareSQLContainerPVPedidoDetalheProdutorProducaoEntregue(ISQLQuery oSQL, long IDParceiro)
        {
             // The inner join drops history rows whose IDCULTURA has no CULTURA row.
             // PRODUCAOPRIMEIROANO is returned as ANOATUAL, and the second and third year columns
             // as SEGUNDOANO and TERCEIROANO, matching the container's property names. There is no
             // ORDER BY or LIMIT, so all matching rows come back in the database's order.
             oSQL.SQL = $@"SELECT CULTURA.DESCRICAO AS CULTURA, 
                                 PRODUCAOTERCEIROANO AS TERCEIROANO, 
                                 PRODUCAOSEGUNDOANO AS SEGUNDOANO, 
                                 PRODUCAOPRIMEIROANO AS ANOATUAL
                            FROM HISTORICOPRODUCAOENTREGUE HPE
                           INNER JOIN CULTURA ON HPE.IDCULTURA = CULTURA.IDCULTURA
                           WHERE HPE.IDPARCEIRO = {IDParceiro}";
        }

        public List<ContainerPVPedidoDetalheProdutorProducaoEntregue> GetListPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorProducaoEntregue(oSQL, IDParceiro);
                return oSQL.Open<ContainerPVPedidoDetalheProdutorProducaoEntregue>();
            }
        }

        public async Task<List<ContainerPVPedidoDetalheProdutorProducaoEntregue>> GetListPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorProducaoEntregue(oSQL, IDParceiro);
                return await oSQL.OpenAsync<ContainerPVPedidoDetalheProdutorProducaoEntregue>();
            }
        }
    }
}
