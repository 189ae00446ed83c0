using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Agencia: the reads and writes the screens make, through AgenciaDAO.
    /// </summary>
    public partial class AgenciaBO
    {
        private readonly AgenciaDAO AgenciaDAO;

        public AgenciaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            AgenciaDAO = new AgenciaDAO(TransactionDB, Controller);
        }

        public Task<List<Agencia>> GetListAtivosByIDBancoCooperativa(long IDBancoCooperativa)
        {
            return AgenciaDAO.GetListAtivosByIDBancoCooperativa(IDBancoCooperativa);
        }
    }
}
