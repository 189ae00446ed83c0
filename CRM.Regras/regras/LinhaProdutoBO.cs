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
    /// Rules over LinhaProduto: the reads and writes the screens make, through LinhaProdutoDAO.
    /// </summary>
    public partial class LinhaProdutoBO
    {
        private readonly LinhaProdutoDAO LinhaProdutoDAO;

        public LinhaProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            LinhaProdutoDAO = new LinhaProdutoDAO(TransactionDB, Controller);
        }

        public Task<List<LinhaProduto>> GetLinhasProdutoAtivasEVinculadasAProdutosAsync()
        {
            return LinhaProdutoDAO.GetLinhasProdutoAtivasEVinculadasAProdutosAsync();
        }
    }
}
