/*
 * Lists one partner's acquisition history per product class from HISTORICOAQUISICAOPRODUTOS,
 * giving the class description and three yearly values. A private method writes the SQL. The sync
 * and async getters each build a query on the DAO's transaction, fill it through that method, run
 * it and dispose it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.container;

namespace CRM.DAO.dao
{
    public class ContainerPVPedidoDetalheProdutorInsumoAdquiridoDAO : AbstractDAO<ContainerPVPedidoDetalheProdutorInsumoAdquirido>
    {
        public ContainerPVPedidoDetalheProdutorInsumoAdquiridoDAO(ITransactionDB TransactionDB = null,
            DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        private void PrepareSQLContainerPVPedidoDetalheProdutorInsumoAdquirido(ISQLQuery oSQL, long IDParceiro)
        {
             // The inner join leaves out history rows whose IDCLASSEDEPRODUTO has no
             // CLASSEDEPRODUTO row. AQUISICAOPRIMEIROANO comes back as ANOATUAL, and the other two
             // year columns as SEGUNDOANO and TERCEIROANO, so the container reads them under those
             // aliases. With no ORDER BY or LIMIT, every matching row is returned in the
             // database's own order.
             oSQL.SQL = $@" SELECT CP.DESCRICAO AS CLASSEDEPRODUTO, 
                                  AQUISICAOTERCEIROANO AS TERCEIROANO, 
                                  AQUISICAOSEGUNDOANO AS SEGUNDOANO, 
                                  AQUISICAOPRIMEIROANO AS ANOATUAL
                             FROM HISTORICOAQUISICAOPRODUTOS HAP
                             INNER JOIN CLASSEDEPRODUTO CP ON HAP.IDCLASSEDEPRODUTO = CP.IDCLASSEDEPRODUTO
                             WHERE HAP.IDPARCEIRO = {IDParceiro}";
        }

        public List<ContainerPVPedidoDetalheProdutorInsumoAdquirido> GetListPorParceiro(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorInsumoAdquirido(oSQL, IDParceiro);
                return oSQL.Open<ContainerPVPedidoDetalheProdutorInsumoAdquirido>();
            }
        }

        public async Task<List<ContainerPVPedidoDetalheProdutorInsumoAdquirido>> GetListPorParceiroAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLContainerPVPedidoDetalheProdutorInsumoAdquirido(oSQL, IDParceiro);
                return await oSQL.OpenAsync<ContainerPVPedidoDetalheProdutorInsumoAdquirido>();
            }
        }
    }
}
