using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.enums;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over the products handled in a visit: the sales orders made in it.
    /// </summary>
    public class ProdutoAtendimentoBO
    {
        private readonly PVPedidoDAO PVPedidoDAO;

        public ProdutoAtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVPedidoDAO = new PVPedidoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The visit's products let it be finished once it exists and none of the sales orders
        /// made in it is still open (being typed); a visit without orders is free.
        /// </summary>
        public bool LiberaParaFinalizar(long? IDAtendimento)
        {
            if (!IDAtendimento.HasValue || IDAtendimento.Value <= 0)
                return false;
            return !PVPedidoDAO.GetListPorAtendimento(IDAtendimento.Value).Any(x => x.Situacao == PVPedidoSituacao.Aberto);
        }
    }
}
