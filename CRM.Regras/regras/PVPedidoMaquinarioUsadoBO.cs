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
    /// Rules over PVPedidoMaquinarioUsado: the reads and writes the screens make, through PVPedidoMaquinarioUsadoDAO.
    /// </summary>
    public partial class PVPedidoMaquinarioUsadoBO
    {
        private readonly PVPedidoMaquinarioUsadoDAO PVPedidoMaquinarioUsadoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoMaquinarioUsadoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoMaquinarioUsadoDAO = new PVPedidoMaquinarioUsadoDAO(TransactionDB, Controller);
        }

        public async Task<List<PVPedidoMaquinarioUsado>> GetListByPedidoAsync(long IDPVPedido, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoMaquinarioUsadoDAO.GetListByPedidoAsync(IDPVPedido);
            if (CarregaDependencias)
                await CarregaDependenciasAsync(Lista);
            return Lista;
        }

        public async Task<List<PVPedidoMaquinarioUsado>> GetListByParcelaAsync(long IDPVPedidoParcela, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoMaquinarioUsadoDAO.GetListByParcelaAsync(IDPVPedidoParcela);
            if (CarregaDependencias)
                await CarregaDependenciasAsync(Lista);
            return Lista;
        }

        /// <summary>
        /// The used machine each entry refers to.
        /// </summary>
        private async Task CarregaDependenciasAsync(List<PVPedidoMaquinarioUsado> Lista)
        {
            var MaquinaDAO = new MaquinaDAO(TransactionDB, Controller);
            foreach (var MaquinarioUsado in Lista ?? new List<PVPedidoMaquinarioUsado>())
                if (MaquinarioUsado.IDMaquina != null)
                    MaquinarioUsado.MaquinaEntidade = await MaquinaDAO.GetGenericAsync(MaquinarioUsado.IDMaquina.Value);
        }

        public void Excluir(long IDPVPedidoMaquinarioUsado)
        {
            PVPedidoMaquinarioUsadoDAO.Excluir(IDPVPedidoMaquinarioUsado);
        }

        /// <summary>
        /// Saves a used machine taken in the order: a new one (id -1 or 0) takes the next id and
        /// is inserted, an existing one is updated.
        /// </summary>
        public async Task SalvarAsync(PVPedidoMaquinarioUsado PVPedidoMaquinarioUsado)
        {
            if (PVPedidoMaquinarioUsado.IDPVPedidoMaquinarioUsado <= 0)
                PVPedidoMaquinarioUsado.IDPVPedidoMaquinarioUsado = (Controller ?? DralaTraController.Instance).GetNextID("PVPEDIDOMAQUINARIOUSADO", "", null, TransactionDB);
            await PVPedidoMaquinarioUsadoDAO.SalvarAsync(PVPedidoMaquinarioUsado);
        }
    }
}
