using CRM.DAO;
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
    /// Rules over TipoDePagamento: the reads and writes the screens make, through TipoDePagamentoDAO.
    /// </summary>
    public partial class TipoDePagamentoBO
    {
        private readonly TipoDePagamentoDAO TipoDePagamentoDAO;

        public TipoDePagamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoDePagamentoDAO = new TipoDePagamentoDAO(TransactionDB, Controller);
        }

        public Task<List<TipoDePagamento>> GetListTipoDePagamentoAsync(bool apenasAtivos = false)
        {
            return TipoDePagamentoDAO.GetListTipoDePagamentoAsync(apenasAtivos);
        }
    }
}
