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

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PlantioColheitaComplementoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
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
    
        /// <summary>
        /// The complement; with CarregaDependencias also its stand and stage.
        /// </summary>
        public PlantioColheitaComplemento Get(long IDPlantioColheitaComplemento, bool CarregaDependencias)
        {
            var Complemento = PlantioColheitaComplementoDAO.Get(IDPlantioColheitaComplemento);
            if (Complemento == null || !CarregaDependencias)
                return Complemento;
            if (Complemento.IDStand != null)
                Complemento.StandEntidade = new StandDAO(TransactionDB, Controller).Get(Complemento.IDStand.Value);
            if (Complemento.IDEstagio != null)
                Complemento.EstagioEntidade = new EstagioDAO(TransactionDB, Controller).GetGeneric(Complemento.IDEstagio.Value);
            return Complemento;
        }

        /// <summary>
        /// Saves the complement; a new one (id 0) takes the next id first, from the controller
        /// given (the shared one when none).
        /// </summary>
        public void Salvar(PlantioColheitaComplemento PlantioColheitaComplemento, DralaTraController Controller)
        {
            if (PlantioColheitaComplemento.IDPlantioColheitaComplemento <= 0)
                PlantioColheitaComplemento.IDPlantioColheitaComplemento = (Controller ?? this.Controller ?? DralaTraController.Instance).GetNextID("PLANTIOCOLHEITACOMPLEMENTO", "", null, TransactionDB);
            PlantioColheitaComplementoDAO.Salvar(PlantioColheitaComplemento);
        }
    }
}
