using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The NDVI images found for a request, with their date and histogram.
    /// </summary>
    public class MapaImagemNDVIBO
    {
        private readonly MapaImagemNDVIDAO MapaImagemNDVIDAO;

        public MapaImagemNDVIBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MapaImagemNDVIDAO = new MapaImagemNDVIDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(MapaImagemNDVI MapaImagemNDVI)
        {
            return MapaImagemNDVIDAO.SalvarAsync(MapaImagemNDVI);
        }
    }
}
