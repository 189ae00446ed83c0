using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Approvals pending on the user's orders: which approval rules (and their notification
    /// setting) stand behind the blocks of the orders being notified.
    /// </summary>
    public class ContainerBuscaAprovacaoPendenteBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public ContainerBuscaAprovacaoPendenteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// The role rules of the approval stages that block the given orders (blocks pending,
        /// in correction or refused), kept to the roles active for the orders' creators. No
        /// orders or no blocks give an empty list.
        /// </summary>
        public List<RegraEtapaPapelProcesso> GetListParaPedidoNotificacao(ContainerBuscaAprovacaoPendenteParam Param)
        {
            if (Param?.IDsPVPedido == null || Param.IDsPVPedido.Count == 0)
                return new List<RegraEtapaPapelProcesso>();

            var bloqueios = new PVPedidoBloqueioEtapaDAO(TransactionDB, Controller).GetListPedidoParaNotificacao(Param.IDsPVPedido.ToArray());
            var IDsRegraEtapa = bloqueios.Where(b => b.IDRegraEtapa.HasValue).Select(b => b.IDRegraEtapa.Value).Distinct().ToArray();
            if (IDsRegraEtapa.Length == 0)
                return new List<RegraEtapaPapelProcesso>();

            return new RegraEtapaPapelProcessoDAO(TransactionDB, Controller)
                .GetListUsuarioAtivoPapelByRegraEtapaUsuarioPapelParaNotificacao(IDsRegraEtapa, Param.IDUsuario, Param.IDsUsuariosPedidoCadastro ?? new List<long>());
        }
    }
}
