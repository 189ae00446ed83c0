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
    /// Rules over VistoriaSilagemEstoque: the reads and writes the screens make, through VistoriaSilagemEstoqueDAO.
    /// </summary>
    public partial class VistoriaSilagemEstoqueBO
    {
        private readonly VistoriaSilagemEstoqueDAO VistoriaSilagemEstoqueDAO;

        public VistoriaSilagemEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VistoriaSilagemEstoqueDAO = new VistoriaSilagemEstoqueDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(VistoriaSilagemEstoque vistoriaSilagemEstoque)
        {
            return VistoriaSilagemEstoqueDAO.SalvarAsync(vistoriaSilagemEstoque);
        }

        public Task<VistoriaSilagemEstoque> GetPorIDAsync(long IDVistoriaSilagemEstoque)
        {
            return VistoriaSilagemEstoqueDAO.GetPorIDAsync(IDVistoriaSilagemEstoque);
        }

        public Task Excluir(long IDVistoriaSilagemEstoque)
        {
            return VistoriaSilagemEstoqueDAO.Excluir(IDVistoriaSilagemEstoque);
        }
    }
}
