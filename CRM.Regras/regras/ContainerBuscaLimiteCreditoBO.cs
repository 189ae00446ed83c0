using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The partner's credit limit in a season and what was invoiced to it and is still to fall
    /// due, for the dashboard's credit card, through LimiteCreditoDAO.
    /// </summary>
    public class ContainerBuscaLimiteCreditoBO
    {
        private readonly LimiteCreditoDAO LimiteCreditoDAO;

        public ContainerBuscaLimiteCreditoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            LimiteCreditoDAO = new LimiteCreditoDAO(TransactionDB, Controller);
        }

        /// <summary>The partner's limit in the season; null when none is registered.</summary>
        public Task<LimiteCredito> BuscaLimiteCreditoAsync(long IDParceiro, long IDSafra)
        {
            return LimiteCreditoDAO.GetContainerPVPedidoLimiteDeCreditoParceiroSafraAsync(IDParceiro, IDSafra);
        }

        /// <summary>The partner's invoiced values still to fall due.</summary>
        public async Task<List<LimiteCreditoFaturadoAVencer>> BuscaLimiteCreditoAVencerAsync(long IDParceiro)
        {
            return await LimiteCreditoDAO.GetContainerLimiteCreditoFaturadoAVencerAsync(IDParceiro) ?? new List<LimiteCreditoFaturadoAVencer>();
        }
    }
}
