using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over TipoRestricaoLocalParceiro: the reads and writes the screens make, through TipoRestricaoLocalParceiroDAO.
    /// </summary>
    public partial class TipoRestricaoLocalParceiroBO
    {
        private readonly TipoRestricaoLocalParceiroDAO TipoRestricaoLocalParceiroDAO;

        public TipoRestricaoLocalParceiroBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            TipoRestricaoLocalParceiroDAO = new TipoRestricaoLocalParceiroDAO(TransactionDB, Controller, LimitResultados);
        }

        public List<LocalTipoRestricao> GetListIDLocal(long IDLocal)
        {
            return TipoRestricaoLocalParceiroDAO.GetListIDLocal(IDLocal);
        }

        public Task<List<LocalTipoRestricao>> GetListAsync(long IDLocal)
        {
            return TipoRestricaoLocalParceiroDAO.GetListAsync(IDLocal);
        }
    }
}
