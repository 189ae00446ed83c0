/*
 * Reads the delivery-detail history of one sales order item. It selects the entity's persistable
 * columns from PVPEDIDOITEMENTREGADETALHADAHISTORICO, filtered by the item's ID.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoItemEntregaDetalhadaHistoricoDAO : AbstractDAO<PVPedidoItemEntregaDetalhadaHistorico>
    {
        #region Construtor        
        public PVPedidoItemEntregaDetalhadaHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion
        
        #region Métodos
        /// <summary>
        /// Returns every history row whose IDPVPEDIDOITEM equals the argument. The query has no
        /// ORDER BY, so row order is whatever the database yields. The ID is bound as a parameter,
        /// not written into the SQL text.
        /// </summary>
        public async Task<List<PVPedidoItemEntregaDetalhadaHistorico>> GetListAsync(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM PVPEDIDOITEMENTREGADETALHADAHISTORICO
                                WHERE IDPVPEDIDOITEM = @IDPVPEDIDOITEM;";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;

                return await oSQL.OpenAsync<PVPedidoItemEntregaDetalhadaHistorico>();
            }
        }

       
        #endregion
    }
}
