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
    /// Rules over PVPedidoDadoBancario: the reads and writes the screens make, through PVPedidoDadoBancarioDAO.
    /// </summary>
    public partial class PVPedidoDadoBancarioBO
    {
        private readonly PVPedidoDadoBancarioDAO PVPedidoDadoBancarioDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoDadoBancarioBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoDadoBancarioDAO = new PVPedidoDadoBancarioDAO(TransactionDB, Controller);
        }

        public Task<PVPedidoDadoBancario> GetAsync(long IDPVPedidoDadoBancario)
        {
            return PVPedidoDadoBancarioDAO.GetAsync(IDPVPedidoDadoBancario);
        }

        public async Task<List<PVPedidoDadoBancario>> GetListByPedidoAsync(long IDPVPedido, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoDadoBancarioDAO.GetListByPedidoAsync(IDPVPedido);
            if (CarregaDependencias)
                await CarregaDependenciasAsync(Lista);
            return Lista;
        }

        /// <summary>
        /// The bank data of one instalment; with CarregaDependencias also their bank and branch.
        /// </summary>
        public async Task<List<PVPedidoDadoBancario>> GetListByParcelaAsync(long IDPVPedidoParcela, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoDadoBancarioDAO.GetListByParcelaAsync(IDPVPedidoParcela);
            if (CarregaDependencias)
                await CarregaDependenciasAsync(Lista);
            return Lista;
        }

        private async Task CarregaDependenciasAsync(List<PVPedidoDadoBancario> Lista)
        {
            var BancoCooperativaDAO = new BancoCooperativaDAO(TransactionDB, Controller);
            var AgenciaDAO = new AgenciaDAO(TransactionDB, Controller);
            foreach (var DadoBancario in Lista ?? new List<PVPedidoDadoBancario>())
            {
                DadoBancario.BancoCooperativaEntidade = await BancoCooperativaDAO.GetGenericAsync(DadoBancario.IDBancoCooperativa);
                if (DadoBancario.IDAgencia != null)
                    DadoBancario.AgenciaFechamentoEntidade = await AgenciaDAO.GetGenericAsync(DadoBancario.IDAgencia.Value);
            }
        }

        public void Salvar(PVPedidoDadoBancario PVPedidoDadoBancario)
        {
            PVPedidoDadoBancarioDAO.Salvar(PVPedidoDadoBancario);
        }

        public void Excluir(long IDPVPedidoDadoBancario)
        {
            PVPedidoDadoBancarioDAO.Excluir(IDPVPedidoDadoBancario);
        }

        public Task<PVPedidoDadoBancario> GetAsync(long ID, Expression<Func<PVPedidoDadoBancario, object>>[] CamposConsulta = null, Expression<Func<PVPedidoDadoBancario, object>> CondicaoConsulta = null)
        {
            return PVPedidoDadoBancarioDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        /// <summary>
        /// The bank data; with CarregaDependencias also its bank and branch.
        /// </summary>
        public async Task<PVPedidoDadoBancario> GetAsync(long IDPVPedidoDadoBancario, bool CarregaDependencias)
        {
            var DadoBancario = await PVPedidoDadoBancarioDAO.GetAsync(IDPVPedidoDadoBancario);
            if (DadoBancario != null && CarregaDependencias)
                await CarregaDependenciasAsync(new List<PVPedidoDadoBancario> { DadoBancario });
            return DadoBancario;
        }

        /// <summary>
        /// Saves the bank data under the order it is attached to (PVPedidoEntidade); with
        /// AtualizarPedido the record also takes its place in that order's bank-data list held in
        /// memory.
        /// </summary>
        public void Salvar(PVPedidoDadoBancario PVPedidoDadoBancario, bool AtualizarPedido)
        {
            var PVPedido = PVPedidoDadoBancario.PVPedidoEntidade;
            if (PVPedido != null)
                PVPedidoDadoBancario.IDPVPedido = PVPedido.IDPVPedido;
            PVPedidoDadoBancarioDAO.Salvar(PVPedidoDadoBancario);
            if (AtualizarPedido && PVPedido != null)
            {
                PVPedido.DadosBancarios ??= new List<PVPedidoDadoBancario>();
                PVPedido.DadosBancarios.RemoveAll(d => d.IDPVPedidoDadoBancario == PVPedidoDadoBancario.IDPVPedidoDadoBancario);
                PVPedido.DadosBancarios.Add(PVPedidoDadoBancario);
            }
        }
    }
}
