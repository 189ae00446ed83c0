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
    /// Rules over VistoriaRacaoEstoque: the reads and writes the screens make, through VistoriaRacaoEstoqueDAO.
    /// </summary>
    public partial class VistoriaRacaoEstoqueBO
    {
        private readonly VistoriaRacaoEstoqueDAO VistoriaRacaoEstoqueDAO;

        public VistoriaRacaoEstoqueBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            VistoriaRacaoEstoqueDAO = new VistoriaRacaoEstoqueDAO(TransactionDB, Controller);
        }

        public Task SalvarAsync(VistoriaRacaoEstoque vistoriaracaoEstoque)
        {
            return VistoriaRacaoEstoqueDAO.SalvarAsync(vistoriaracaoEstoque);
        }

        public Task Excluir(long IDVistoriaRacaoEstoque)
        {
            return VistoriaRacaoEstoqueDAO.Excluir(IDVistoriaRacaoEstoque);
        }

        public Task<VistoriaRacaoEstoque> GetPorIDAsync(long IDVistoriaRacaoEstoque)
        {
            return VistoriaRacaoEstoqueDAO.GetPorIDAsync(IDVistoriaRacaoEstoque);
        }
    }
}
