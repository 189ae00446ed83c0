using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using CRM.Regras.exception;

namespace CRM.Regras.regras
{
    /// <summary>Whether a stored order may still be edited on the device.</summary>
    public class PVPedidoEdicaoBO
    {
        public PVPedidoEdicaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
        }

        /// <summary>
        /// An order already approved, sent to or integrated in the ERP, or cancelled cannot be
        /// edited: a RegraNegocioException names it by its code.
        /// </summary>
        public Task ValidaPedidoEdicao(ContainerValidaEdicaoPVPedido Container)
        {
            switch (Container.PVPedido.Situacao)
            {
                case PVPedidoSituacao.Aprovado:
                case PVPedidoSituacao.Aprovado_Aguardando_Transmissao:
                case PVPedidoSituacao.Transmitido:
                case PVPedidoSituacao.Enviado:
                case PVPedidoSituacao.Enviado_Parcial:
                case PVPedidoSituacao.Cancelado:
                    throw new RegraNegocioException($"O pedido {Container.PVPedido.Codigo} não pode ser alterado na situação {CRM.ObjectExtensions.GetEnumDescription(Container.PVPedido.Situacao)}.");
            }
            return Task.CompletedTask;
        }
    }
}
