using CRM.DAO;
using CRM.DAO.contexto;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over OportunidadeFunil: the reads and writes the screens make, through OportunidadeFunilDAO.
    /// </summary>
    public partial class OportunidadeFunilBO
    {
        private readonly OportunidadeFunilDAO OportunidadeFunilDAO;

        public OportunidadeFunilBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OportunidadeFunilDAO = new OportunidadeFunilDAO(TransactionDB, Controller);
        }

        public List<OportunidadeFunil> GetFunis()
        {
            return OportunidadeFunilDAO.GetFunis();
        }
    }
}
