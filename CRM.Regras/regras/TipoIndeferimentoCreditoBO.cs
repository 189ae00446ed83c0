using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over TipoIndeferimentoCredito: the reads and writes the screens make, through TipoIndeferimentoCreditoDAO.
    /// </summary>
    public partial class TipoIndeferimentoCreditoBO
    {
        private readonly TipoIndeferimentoCreditoDAO TipoIndeferimentoCreditoDAO;

        public TipoIndeferimentoCreditoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoIndeferimentoCreditoDAO = new TipoIndeferimentoCreditoDAO(TransactionDB, Controller);
        }

        public Task<TipoIndeferimentoCredito> GetTipoIndeferimentoCreditoPorIdAsync(long IdTipoIndeferimentoCredito)
        {
            return TipoIndeferimentoCreditoDAO.GetTipoIndeferimentoCreditoPorIdAsync(IdTipoIndeferimentoCredito);
        }
    }
}
