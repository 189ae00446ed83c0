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
    /// Rules over TipoDeOrdem: the reads and writes the screens make, through TipoDeOrdemDAO.
    /// </summary>
    public partial class TipoDeOrdemBO
    {
        private readonly TipoDeOrdemDAO TipoDeOrdemDAO;

        public TipoDeOrdemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            TipoDeOrdemDAO = new TipoDeOrdemDAO(TransactionDB, Controller);
        }

        public Task<List<TipoDeOrdem>> GetListTipoDeOrdemAsync(bool apenasAtivos = false)
        {
            return TipoDeOrdemDAO.GetListTipoDeOrdemAsync(apenasAtivos);
        }
    }
}
