using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over Embalagem: the reads and writes the screens make, through EmbalagemDAO.
    /// </summary>
    public partial class EmbalagemBO
    {
        private readonly EmbalagemDAO EmbalagemDAO;

        public EmbalagemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            EmbalagemDAO = new EmbalagemDAO(TransactionDB, Controller);
        }

        public Task<List<CRM.Entidades.entidades.Embalagem>> GetEmbalagensAtivasEVinculadasAFiliaisAsync()
        {
            return EmbalagemDAO.GetEmbalagensAtivasEVinculadasAFiliaisAsync();
        }
    }
}
