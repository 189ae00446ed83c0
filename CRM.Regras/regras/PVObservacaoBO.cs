using System.Threading.Tasks;
using CRM.DAO;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;

namespace CRM.Regras.regras
{
    /// <summary>The order's note check before the order is saved.</summary>
    public class PVObservacaoBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVObservacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        /// <summary>
        /// Step1 (the save stops) when the order's negotiation type requires a note and the order
        /// has none, or the note misses the configured minimum (PVPedidoBO.ValidarPedidoObservacao);
        /// null when the save may go on.
        /// </summary>
        public Task<PVObservacaoEnum?> ValidarPedidosComObservacoes(PVPedido PVPedido)
        {
            if (PVPedido.PVConfiguradorTipoNegociacaoEntidade?.ObrigatorioObservacaoPedido == true && string.IsNullOrWhiteSpace(PVPedido.Observacao))
                return Task.FromResult<PVObservacaoEnum?>(PVObservacaoEnum.Step1);
            try
            {
                new PVPedidoBO(TransactionDB, Controller).ValidarPedidoObservacao(PVPedido);
            }
            catch (exception.RegraNegocioException)
            {
                return Task.FromResult<PVObservacaoEnum?>(PVObservacaoEnum.Step1);
            }
            return Task.FromResult<PVObservacaoEnum?>(null);
        }
    }
}
