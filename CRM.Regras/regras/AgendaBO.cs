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
    /// Rules over Agenda: the reads and writes the screens make, through AgendaDAO.
    /// </summary>
    public partial class AgendaBO
    {
        private readonly AgendaDAO AgendaDAO;

        public AgendaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AgendaDAO = new AgendaDAO(TransactionDB, Controller);
        }

        public Agenda Get(long IDAgenda)
        {
            return AgendaDAO.Get(IDAgenda);
        }
    }
}
