using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PlantioDecendio: the reads and writes the screens make, through PlantioDecendioDAO.
    /// </summary>
    public partial class PlantioDecendioBO
    {
        private readonly PlantioDecendioDAO PlantioDecendioDAO;

        public PlantioDecendioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PlantioDecendioDAO = new PlantioDecendioDAO(TransactionDB, Controller);
        }

        public List<PlantioDecendio> GetListaDecendiosPorPlantioColheita(long? IDPlantioColheita)
        {
            return PlantioDecendioDAO.GetListaDecendiosPorPlantioColheita(IDPlantioColheita);
        }

        public List<PlantioDecendio> GetListDecendiosVinculados(long IDSafra, long IDPropriedade, long IDConfiguradorPlantioDecendio)
        {
            return PlantioDecendioDAO.GetListDecendiosVinculados(IDSafra, IDPropriedade, IDConfiguradorPlantioDecendio);
        }
    }
}
