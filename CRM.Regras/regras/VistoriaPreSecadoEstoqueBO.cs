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
    /// Rules over VistoriaPreSecadoEstoque: the reads and writes the screens make, through VistoriaPreSecadoEstoqueDAO.
    /// </summary>
    public partial class VistoriaPreSecadoEstoqueBO
    {
        private readonly VistoriaPreSecadoEstoqueDAO VistoriaPreSecadoEstoqueDAO;

        public VistoriaPreSecadoEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VistoriaPreSecadoEstoqueDAO = new VistoriaPreSecadoEstoqueDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(VistoriaPreSecadoEstoque vistoriaPreSecadoEstoque)
        {
            return VistoriaPreSecadoEstoqueDAO.SalvarAsync(vistoriaPreSecadoEstoque);
        }

        public Task<VistoriaPreSecadoEstoque> GetPorIDAsync(long IDVistoriaPreSecadoEstoque)
        {
            return VistoriaPreSecadoEstoqueDAO.GetPorIDAsync(IDVistoriaPreSecadoEstoque);
        }

        public Task Excluir(long IDVistoriaPreSecadoEstoque)
        {
            return VistoriaPreSecadoEstoqueDAO.Excluir(IDVistoriaPreSecadoEstoque);
        }
    }
}
