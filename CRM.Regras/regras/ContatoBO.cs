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
    /// Rules over Contato: the reads and writes the screens make, through ContatoDAO.
    /// </summary>
    public partial class ContatoBO
    {
        private readonly ContatoDAO ContatoDAO;

        public ContatoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContatoDAO = new ContatoDAO(TransactionDB, Controller);
        }

        public Task<List<Contato>> GetListByParceiroAsync(long IDParceiro)
        {
            return ContatoDAO.GetListByParceiroAsync(IDParceiro);
        }
    }
}
