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
    /// Rules over ProdutoClasse: the reads and writes the screens make, through ProdutoClasseDAO.
    /// </summary>
    public partial class ProdutoClasseBO
    {
        private readonly ProdutoClasseDAO ProdutoClasseDAO;

        public ProdutoClasseBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ProdutoClasseDAO = new ProdutoClasseDAO(TransactionDB, Controller);
        }

        public Task<List<ProdutoClasse>> GetListPorIDProdutoAsync(long IDProduto)
        {
            return ProdutoClasseDAO.GetListPorIDProdutoAsync(IDProduto);
        }
    }
}
