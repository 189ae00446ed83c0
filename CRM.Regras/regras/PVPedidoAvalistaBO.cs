using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVPedidoAvalista: the reads and writes the screens make, through PVPedidoAvalistaDAO.
    /// </summary>
    public partial class PVPedidoAvalistaBO
    {
        private readonly PVPedidoAvalistaDAO PVPedidoAvalistaDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public PVPedidoAvalistaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoAvalistaDAO = new PVPedidoAvalistaDAO(TransactionDB, Controller);
        }

        public async System.Threading.Tasks.Task<List<Entidades.entidades.PVPedidoAvalista>> GetListByPedidoAsync(long IDPVPedido, bool CarregaDependencias = false)
        {
            var Lista = await PVPedidoAvalistaDAO.GetListByPedidoAsync(IDPVPedido);
            if (CarregaDependencias)
            {
                // The partner-guarantor link each entry was chosen from.
                var ParceiroAvalistaDAO = new ParceiroAvalistaDAO(TransactionDB, Controller);
                foreach (var PVPedidoAvalista in Lista ?? new List<Entidades.entidades.PVPedidoAvalista>())
                    if (PVPedidoAvalista.IDParceiroAvalista != null)
                        PVPedidoAvalista.ParceiroAvalistaEntidade = await ParceiroAvalistaDAO.GetAsync(PVPedidoAvalista.IDParceiroAvalista.Value);
            }
            return Lista;
        }

        public void Excluir(long IDPVPedidoAvalista)
        {
            PVPedidoAvalistaDAO.Excluir(IDPVPedidoAvalista);
        }

        /// <summary>
        /// Saves a guarantor of the order: a new one (id -1 or 0) takes the next id and is
        /// inserted, an existing one is updated.
        /// </summary>
        public async System.Threading.Tasks.Task SalvarAsync(Entidades.entidades.PVPedidoAvalista PVPedidoAvalista)
        {
            if (PVPedidoAvalista.IDPVPedidoAvalista <= 0)
                PVPedidoAvalista.IDPVPedidoAvalista = (Controller ?? DralaTraController.Instance).GetNextID("PVPEDIDOAVALISTA", "", null, TransactionDB);
            await PVPedidoAvalistaDAO.SalvarAsync(PVPedidoAvalista);
        }
    }
}
