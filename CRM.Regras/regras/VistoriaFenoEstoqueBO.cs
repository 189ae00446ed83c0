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
    /// Rules over VistoriaFenoEstoque: the reads and writes the screens make, through VistoriaFenoEstoqueDAO.
    /// </summary>
    public partial class VistoriaFenoEstoqueBO
    {
        private readonly VistoriaFenoEstoqueDAO VistoriaFenoEstoqueDAO;

        public VistoriaFenoEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VistoriaFenoEstoqueDAO = new VistoriaFenoEstoqueDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(VistoriaFenoEstoque vistoriaFenoEstoque)
        {
            return VistoriaFenoEstoqueDAO.SalvarAsync(vistoriaFenoEstoque);
        }

        public Task<VistoriaFenoEstoque> GetPorIDAsync(long IDVistoriaFenoEstoque)
        {
            return VistoriaFenoEstoqueDAO.GetPorIDAsync(IDVistoriaFenoEstoque);
        }

        public Task Excluir(long IDVistoriaFenoEstoque)
        {
            return VistoriaFenoEstoqueDAO.Excluir(IDVistoriaFenoEstoque);
        }
    }
}
