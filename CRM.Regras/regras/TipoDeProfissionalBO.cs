using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Contexto = CRM.DAO.Contexto;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over TipoDeProfissional: the reads and writes the screens make, through TipoDeProfissionalDAO.
    /// </summary>
    public partial class TipoDeProfissionalBO
    {
        private readonly TipoDeProfissionalDAO TipoDeProfissionalDAO;

        public TipoDeProfissionalBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoDeProfissionalDAO = new TipoDeProfissionalDAO(TransactionDB, Controller);
        }

        public Task<List<TipoDeProfissional>> GetListTipoDeProfissionalAsync(bool somenteAtivos = false)
        {
            return TipoDeProfissionalDAO.GetListTipoDeProfissionalAsync(somenteAtivos);
        }
    }
}
