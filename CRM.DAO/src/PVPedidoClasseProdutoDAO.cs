/*
 * Loads, lists, saves and removes the product-class rows of an order stored in
 * PVPEDIDOCLASSEPRODUTO. Single-row reads, saves and removal go to the AbstractDAO base. Only the
 * listing by order builds its own SQL, on a query opened over the TransactionDB given to the
 * constructor.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoClasseProdutoDAO : AbstractDAO<PVPedidoClasseProduto>
    {
        public PVPedidoClasseProdutoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task<PVPedidoClasseProduto> GetAsync(long IDPVPedidoClasseProduto)
        {
            return await GetGenericAsync(IDPVPedidoClasseProduto, null, null);
        }

        #region PreparaSQLGetListByPedido
        public async Task<List<PVPedidoClasseProduto>> GetListByPedidoAsync(long IDPVPedido)
        {
            // The await sits inside the using block, so the query object is disposed only after
            // the awaited open has produced the list.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListByPedido(IDPVPedido, oSQL);
                return await oSQL.OpenAsync<PVPedidoClasseProduto>(false);
            }
        }

        /// <summary>
        /// Columns come from GetStringPersistableAttributes with alias P, matching the alias in
        /// FROM. The order ID travels as the IDPVPEDIDO parameter, never as SQL text.
        /// </summary>
        private void PreparaSQLGetListByPedido(long IDPVPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("P") + @"
                               FROM PVPEDIDOCLASSEPRODUTO P 
                              WHERE P.IDPVPEDIDO = @IDPVPEDIDO";
            oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
        }
        #endregion


        public async Task Salvar(PVPedidoClasseProduto PVPedidoClasseProduto)
        {
            await SaveChangesAsync(PVPedidoClasseProduto);
        }

        public void Excluir(long IDPVPedidoClasseProduto)
        {
            Remove(IDPVPedidoClasseProduto);
        }

    }
}
