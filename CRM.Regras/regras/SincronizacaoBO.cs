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
    /// Rules over ControleSincronizacao: the reads and writes the screens make, through SincronizacaoDAO.
    /// </summary>
    public partial class SincronizacaoBO
    {
        private readonly SincronizacaoDAO SincronizacaoDAO;

        public SincronizacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            SincronizacaoDAO = new SincronizacaoDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task SetAjusteCamposSincronizacao()
        {
            return SincronizacaoDAO.SetAjusteCamposSincronizacao();
        }
    }
}
