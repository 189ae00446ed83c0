using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules of order replacement (PVPEDIDOSUBSTITUICAO): an order (destination) that replaces
    /// items of another (origin).
    /// </summary>
    public class PVPedidoSubstituicaoBO
    {
        private readonly PVPedidoSubstituicaoDAO PVPedidoSubstituicaoDAO;

        public PVPedidoSubstituicaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoSubstituicaoDAO = new PVPedidoSubstituicaoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The replacement whose destination is the given order; null when the order replaces
        /// nothing.
        /// </summary>
        public Task<PVPedidoSubstituicao> GetPorPedidoDestino(long IDPVPedido)
        {
            return PVPedidoSubstituicaoDAO.GetPVPedidoSubstituicaoPorDestinoAsync(IDPVPedido);
        }
    }
}
