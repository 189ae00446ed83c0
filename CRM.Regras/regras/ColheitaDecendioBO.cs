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
    /// Rules over ColheitaDecendio: the reads and writes the screens make, through ColheitaDecendioDAO.
    /// </summary>
    public partial class ColheitaDecendioBO
    {
        private readonly ColheitaDecendioDAO ColheitaDecendioDAO;

        public ColheitaDecendioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ColheitaDecendioDAO = new ColheitaDecendioDAO(TransactionDB, Controller);
        }

        public List<ColheitaDecendio> GetListaDecendiosPorPlantioColheita(long? IDPlantioColheita)
        {
            return ColheitaDecendioDAO.GetListaDecendiosPorPlantioColheita(IDPlantioColheita);
        }
    }
}
