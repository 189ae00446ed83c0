using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Tipoparceiro: the reads and writes the screens make, through TipoParceiroDAO.
    /// </summary>
    public partial class TipoParceiroBO
    {
        private readonly TipoParceiroDAO TipoParceiroDAO;

        public TipoParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoParceiroDAO = new TipoParceiroDAO(TransactionDB, Controller);
        }

        public Tipoparceiro Get(long IDFilial)
        {
            return TipoParceiroDAO.Get(IDFilial);
        }

        /// <summary>
        /// The partner types the partner holds.
        /// </summary>
        public Task<List<Tipoparceiro>> GetListByParceiroAsync(long IDParceiro)
        {
            return TipoParceiroDAO.GetListByIDParceiroAsync(IDParceiro);
        }
    }
}
