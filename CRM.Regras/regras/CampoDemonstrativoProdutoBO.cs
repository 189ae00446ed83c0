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
    /// Rules over CampoDemonstrativoProduto: the reads and writes the screens make, through CampoDemonstrativoProdutoDAO.
    /// </summary>
    public partial class CampoDemonstrativoProdutoBO
    {
        private readonly CampoDemonstrativoProdutoDAO CampoDemonstrativoProdutoDAO;

        public CampoDemonstrativoProdutoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            CampoDemonstrativoProdutoDAO = new CampoDemonstrativoProdutoDAO(TransactionDB, Controller);
        }

        public Task<CampoDemonstrativoProduto> GetAsync(long IDCampoDemonstrativoProduto)
        {
            return CampoDemonstrativoProdutoDAO.GetAsync(IDCampoDemonstrativoProduto);
        }
    }
}
