using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The open-orders report's data, through ContainerConsultaPedidosEmAbertoDAO.
    /// </summary>
    public partial class ContainerConsultaPedidosEmAbertoBO
    {
        private readonly ContainerConsultaPedidosEmAbertoDAO ContainerConsultaPedidosEmAbertoDAO;

        public ContainerConsultaPedidosEmAbertoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerConsultaPedidosEmAbertoDAO = new ContainerConsultaPedidosEmAbertoDAO(TransactionDB, Controller);
        }

        /// <summary>The order lines with a balance to deliver, for the partners and issue dates of the filter.</summary>
        public async Task<ContainerConsultaPedidosEmAberto> GetContainerPedidosEmAberto(ContainerConsultaPedidosEmAbertoParam Param)
        {
            return new ContainerConsultaPedidosEmAberto
            {
                ContainerConsultaPedidosEmAbertoParam = Param,
                ListPedidos = await ContainerConsultaPedidosEmAbertoDAO.GetListConsultaRelatorio(Param ?? new ContainerConsultaPedidosEmAbertoParam())
            };
        }
    }
}
