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
    /// Rules over PVPedidoDadoCheque: the reads and writes the screens make, through PVPedidoDadoChequeDAO.
    /// </summary>
    public partial class PVPedidoDadoChequeBO
    {
        private readonly PVPedidoDadoChequeDAO PVPedidoDadoChequeDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoDadoChequeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoDadoChequeDAO = new PVPedidoDadoChequeDAO(TransactionDB, Controller);
        }

        public Task<PVPedidoDadoCheque> GetAsync(long IDPVPedidoDadoCheque)
        {
            return PVPedidoDadoChequeDAO.GetAsync(IDPVPedidoDadoCheque);
        }

        public async Task<List<PVPedidoDadoCheque>> GetListByPedidoAsync(long IDPVPedido, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoDadoChequeDAO.GetListByPedidoAsync(IDPVPedido);
            if (CarregaDependencias)
                await CarregaDependenciasAsync(Lista);
            return Lista;
        }

        /// <summary>
        /// The cheques of one instalment; with CarregaDependencias also their bank.
        /// </summary>
        public async Task<List<PVPedidoDadoCheque>> GetListByParcelaAsync(long IDPVPedidoParcela, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoDadoChequeDAO.GetListByParcelaAsync(IDPVPedidoParcela);
            if (CarregaDependencias)
                await CarregaDependenciasAsync(Lista);
            return Lista;
        }

        private async Task CarregaDependenciasAsync(List<PVPedidoDadoCheque> Lista)
        {
            var BancoCooperativaDAO = new BancoCooperativaDAO(TransactionDB, Controller);
            foreach (var DadoCheque in Lista ?? new List<PVPedidoDadoCheque>())
                DadoCheque.BancoCooperativaEntidade = await BancoCooperativaDAO.GetGenericAsync(DadoCheque.IDBancoCooperativa);
        }

        public void Salvar(PVPedidoDadoCheque PVPedidoDadoCheque)
        {
            PVPedidoDadoChequeDAO.Salvar(PVPedidoDadoCheque);
        }

        public void Excluir(long IDPVPedidoDadoCheque)
        {
            PVPedidoDadoChequeDAO.Excluir(IDPVPedidoDadoCheque);
        }
    }
}
