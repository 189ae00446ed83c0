/*
 * Reads invoice records linked to sales order items. It offers lookup by key through the inherited
 * generic getters and a list of all invoices for one item in movement-date order.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoItemNotaFiscalDAO : AbstractDAO<PVPedidoItemNotaFiscal>
    {
        #region Construtor        
        public PVPedidoItemNotaFiscalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion

        #region Métodos Públicos
        public PVPedidoItemNotaFiscal Get(long ID) { return GetGeneric(ID); }

        public async Task<PVPedidoItemNotaFiscal> GetAsync(long ID) { return await GetGenericAsync(ID); }

        /// <summary>
        /// Joins PVPEDIDOITEM only to filter on that table's key. The PINF prefix qualifies the
        /// selected columns, so IDPVPEDIDOITEM, present in both tables, is not ambiguous. Rows come
        /// back ordered by DATAMOVIMENTO, earliest first.
        /// </summary>
        public async Task<List<PVPedidoItemNotaFiscal>> GetListaByIDPVPedidoItem(long IDPVPedidoItem)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT                               
                                {GetStringPersistableAttributes("PINF")}
                               FROM PVPEDIDOITEMNOTAFISCAL PINF	
                               JOIN PVPEDIDOITEM PI ON PI.IDPVPEDIDOITEM = PINF.IDPVPEDIDOITEM
                            WHERE PI.IDPVPEDIDOITEM = @IDPVPEDIDOITEM
                            ORDER BY PINF.DATAMOVIMENTO";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;

                return await oSQL.OpenAsync<PVPedidoItemNotaFiscal>();
            }
        }
        #endregion

    }
}
