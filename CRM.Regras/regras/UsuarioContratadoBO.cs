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
    /// Rules over UsuarioContratado: the reads and writes the screens make, through UsuarioContratadoDAO.
    /// </summary>
    public partial class UsuarioContratadoBO
    {
        private readonly UsuarioContratadoDAO UsuarioContratadoDAO;

        public UsuarioContratadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            UsuarioContratadoDAO = new UsuarioContratadoDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<UsuarioContratado> GetFirstAsync()
        {
            return UsuarioContratadoDAO.GetFirstAsync();
        }
    }
}
