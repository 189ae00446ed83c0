/*
 * Reads Itempedido rows either by id, through the generic base lookups, or by IDPEDIDO. The list
 * query is built in one private helper, so the synchronous and asynchronous list methods run
 * identical SQL with the same bound parameter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class ItemPedidoDAO : AbstractDAO<Itempedido>
    {
        public ItemPedidoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public Itempedido Get(long IDItemPedido)
        {
            return GetGeneric(IDItemPedido);
        }

        public async Task<Itempedido> GetAsync(long IDItemPedido)
        {
            return await GetGenericAsync(IDItemPedido); 
        }

        /// <summary>
        /// Sets both the SQL text and the IDPEDIDO parameter on the query it receives. The caller
        /// creates and disposes that query.
        /// </summary>
        private void PreparaSQLGetListPorPedido(long IDPedido, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM ITEMPEDIDO
                           WHERE IDPEDIDO = @IDPEDIDO";

            oSQL.ParamByName["IDPEDIDO"] = IDPedido;
        }


        public List<Itempedido> GetListPorPedido(long IDPedido)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorPedido(IDPedido, oSQL);

                return oSQL.Open<Itempedido>();
            }
        }

        public async Task<List<Itempedido>> GetListPorPedidoAsync(long IDPedido)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListPorPedido(IDPedido, oSQL);

                // Awaiting inside the using keeps the query alive until OpenAsync has read all
                // rows.
                return await oSQL.OpenAsync<Itempedido>(false);
            }
        }
    }
}
