using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Operadora: the reads and writes the screens make, through OperadoraDAO.
    /// </summary>
    public partial class OperadoraBO
    {
        private readonly OperadoraDAO OperadoraDAO;

        public OperadoraBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            OperadoraDAO = new OperadoraDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<List<Operadora>> GetOperadorasPorDescricaoAsync()
        {
            return OperadoraDAO.GetOperadorasPorDescricaoAsync();
        }
    }
}
