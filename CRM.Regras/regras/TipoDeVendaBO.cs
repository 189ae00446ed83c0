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
    /// Rules over TipoDeVenda: the reads and writes the screens make, through TipoDeVendaDAO.
    /// </summary>
    public partial class TipoDeVendaBO
    {
        private readonly TipoDeVendaDAO TipoDeVendaDAO;

        public TipoDeVendaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoDeVendaDAO = new TipoDeVendaDAO(TransactionDB, Controller);
        }

        public Task<List<TipoDeVenda>> GetListTipoDeVendaAsync()
        {
            return TipoDeVendaDAO.GetListTipoDeVendaAsync();
        }
    }
}
