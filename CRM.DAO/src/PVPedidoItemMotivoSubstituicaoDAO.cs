/*
 * Data access for sales order item substitution reasons, using only the generic behaviour
 * inherited from AbstractDAO.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVPedidoItemMotivoSubstituicaoDAO : AbstractDAO<PVPedidoItemMotivoSubstituicao>
    {
        #region Construtor
        public PVPedidoItemMotivoSubstituicaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        #endregion
    }
}
