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
    /// Rules over PlantioColheitaComplemento: the reads and writes the screens make, through PlantioColheitaComplementoDAO.
    /// </summary>
    public partial class PlantioColheitaComplementoBO
    {
        private readonly PlantioColheitaComplementoDAO PlantioColheitaComplementoDAO;

        public PlantioColheitaComplementoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PlantioColheitaComplementoDAO = new PlantioColheitaComplementoDAO(TransactionDB, Controller);
        }

        public PlantioColheitaComplemento Get(long? IDPlantioColheitaComplemento = null)
        {
            return PlantioColheitaComplementoDAO.Get(IDPlantioColheitaComplemento);
        }

        public void Salvar(PlantioColheitaComplemento PlantioColheitaComplemento)
        {
            PlantioColheitaComplementoDAO.Salvar(PlantioColheitaComplemento);
        }
    }
}
