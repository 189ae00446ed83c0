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
    /// Rules over Estadocivil: the reads and writes the screens make, through EstadoCivilDAO.
    /// </summary>
    public partial class EstadoCivilBO
    {
        private readonly EstadoCivilDAO EstadoCivilDAO;

        public EstadoCivilBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EstadoCivilDAO = new EstadoCivilDAO(TransactionDB, Controller);
        }

        public System.Threading.Tasks.Task<Estadocivil> GetAsync(long IDEstadoCivil)
        {
            return EstadoCivilDAO.GetAsync(IDEstadoCivil);
        }

        public List<Estadocivil> GetListEstadosCivil(string q)
        {
            return EstadoCivilDAO.GetListEstadosCivil(q);
        }
    }
}
