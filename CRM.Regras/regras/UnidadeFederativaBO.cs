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
    /// Rules over UnidadeFederativa: the reads and writes the screens make, through UnidadeFederativaDAO.
    /// </summary>
    public partial class UnidadeFederativaBO
    {
        private readonly UnidadeFederativaDAO UnidadeFederativaDAO;

        public UnidadeFederativaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            UnidadeFederativaDAO = new UnidadeFederativaDAO(TransactionDB, Controller);
        }

        public Task<UnidadeFederativa> GetAsync(long IDUnidadeFederativa)
        {
            return UnidadeFederativaDAO.GetAsync(IDUnidadeFederativa);
        }
    }
}
