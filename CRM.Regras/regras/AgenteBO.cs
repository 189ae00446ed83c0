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
    /// Rules over Agente: the reads and writes the screens make, through AgenteDAO.
    /// </summary>
    public partial class AgenteBO
    {
        private readonly AgenteDAO AgenteDAO;

        public AgenteBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AgenteDAO = new AgenteDAO(TransactionDB, Controller);
        }

        public List<Entidades.entidades.Agente> GetListAtivos()
        {
            return AgenteDAO.GetListAtivos();
        }
    }
}
