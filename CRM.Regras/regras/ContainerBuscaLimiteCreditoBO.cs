using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Reads a partner's credit limit, through LimiteCreditoDAO: the limit of a crop season and
    /// the invoiced amounts still to fall due.
    /// </summary>
    public class ContainerBuscaLimiteCreditoBO
    {
        private readonly LimiteCreditoDAO LimiteCreditoDAO;

        public ContainerBuscaLimiteCreditoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            LimiteCreditoDAO = new LimiteCreditoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The partner's credit limit in the crop season, or null when it has none.
        /// </summary>
        public Task<LimiteCredito> BuscaLimiteCreditoAsync(long IDParceiro, long IDSafra)
        {
            return LimiteCreditoDAO.GetContainerPVPedidoLimiteDeCreditoParceiroSafraAsync(IDParceiro, IDSafra);
        }

        /// <summary>
        /// The partner's invoiced amounts still to fall due.
        /// </summary>
        public async Task<List<LimiteCreditoFaturadoAVencer>> BuscaLimiteCreditoAVencerAsync(long IDParceiro)
        {
            return await LimiteCreditoDAO.GetContainerLimiteCreditoFaturadoAVencerAsync(IDParceiro) ?? new List<LimiteCreditoFaturadoAVencer>();
        }
    }
}
