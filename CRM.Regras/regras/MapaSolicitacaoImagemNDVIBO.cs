using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Requests for vegetation-index (NDVI) images of a field over a period.
    /// </summary>
    public class MapaSolicitacaoImagemNDVIBO
    {
        private readonly MapaSolicitacaoImagemNDVIDAO MapaSolicitacaoImagemNDVIDAO;

        public MapaSolicitacaoImagemNDVIBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MapaSolicitacaoImagemNDVIDAO = new MapaSolicitacaoImagemNDVIDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(MapaSolicitacaoImagemNDVI MapaSolicitacaoImagemNDVI)
        {
            return MapaSolicitacaoImagemNDVIDAO.SalvarAsync(MapaSolicitacaoImagemNDVI);
        }

        public Task<List<MapaSolicitacaoImagemNDVI>> GetListaPorSituacaoAsync(MapaSolicitacaoStatus Situacao)
        {
            return MapaSolicitacaoImagemNDVIDAO.GetListaPorSituacaoAsync(Situacao);
        }

        /// <summary>
        /// Box, image size and polygon of the field, from its boundary points.
        /// </summary>
        public Task<ContainerMapaSolicitacaoImagemNDVI> GetContainerMapaSolicitacaoImagemNDVIAsync(long IDTalhaoFisico)
        {
            return MapaSolicitacaoImagemNDVIDAO.GetContainerMapaSolicitacaoImagemNDVIAsync(IDTalhaoFisico);
        }
    }
}
