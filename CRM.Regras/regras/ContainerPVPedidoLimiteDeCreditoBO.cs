using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerPVPedidoLimiteDeCredito: the reads and writes the screens make, through ContainerPVPedidoLimiteDeCreditoDAO.
    /// </summary>
    public partial class ContainerPVPedidoLimiteDeCreditoBO
    {
        private readonly ContainerPVPedidoLimiteDeCreditoDAO ContainerPVPedidoLimiteDeCreditoDAO;

        public ContainerPVPedidoLimiteDeCreditoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerPVPedidoLimiteDeCreditoDAO = new ContainerPVPedidoLimiteDeCreditoDAO(TransactionDB, Controller);
        }

        public Task<ContainerPVPedidoLimiteDeCredito> GetContainerPVPedidoLimiteDeCreditoParceiroAsync(long? IDParceiro, long? IDAreaDeNegocio = null)
        {
            return ContainerPVPedidoLimiteDeCreditoDAO.GetContainerPVPedidoLimiteDeCreditoParceiroAsync(IDParceiro, IDAreaDeNegocio);
        }

        public Task<ContainerPVPedidoLimiteDeCredito> GetContainerPVPedidoLimiteDeCreditoSafraAsync(long? IDParceiro, long IDSafra, long IDFilial)
        {
            return ContainerPVPedidoLimiteDeCreditoDAO.GetContainerPVPedidoLimiteDeCreditoSafraAsync(IDParceiro, IDSafra, IDFilial);
        }

        /// <summary>
        /// The partner's limit in the crop and branch. The device's limit table is kept per
        /// partner, so the purchase group does not narrow it.
        /// </summary>
        public Task<ContainerPVPedidoLimiteDeCredito> GetContainerPVPedidoLimiteDeCreditoSafraAsync(long? IDParceiro, long IDSafra, long IDFilial, long? IDGrupoDeCompra)
        {
            return GetContainerPVPedidoLimiteDeCreditoSafraAsync(IDParceiro, IDSafra, IDFilial);
        }

        /// <summary>The partner's limit in the business area (the purchase group does not narrow it, as above).</summary>
        public Task<ContainerPVPedidoLimiteDeCredito> GetContainerPVPedidoLimiteDeCreditoParceiroAsync(long? IDParceiro, long? IDGrupoDeCompra, long? IDAreaDeNegocio)
        {
            return GetContainerPVPedidoLimiteDeCreditoParceiroAsync(IDParceiro, IDAreaDeNegocio);
        }
    }
}
