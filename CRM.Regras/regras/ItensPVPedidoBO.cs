using System;
using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Saves the items of a sales order together: an item not yet stored (id 0 or less) first
    /// takes the next id of PVPEDIDOITEM; each is then written through PVPedidoItemDAO.
    /// </summary>
    public class ItensPVPedidoBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;
        private readonly PVPedidoItemDAO PVPedidoItemDAO;

        public ItensPVPedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            PVPedidoItemDAO = new PVPedidoItemDAO(TransactionDB, Controller);
        }

        /// <summary>The messages of the items the last SalvarItens could not save.</summary>
        public List<string> ListErros { get; } = new List<string>();

        /// <summary>Saves every item it can; an item that fails leaves its message in ListErros and the others are still saved.</summary>
        public async Task SalvarItens(List<PVPedidoItem> Itens)
        {
            ListErros.Clear();
            foreach (var Item in Itens ?? new List<PVPedidoItem>())
            {
                try
                {
                    if (Item.IDPVPedidoItem <= 0)
                        Item.IDPVPedidoItem = (Controller ?? DralaTraController.Instance).GetNextID("PVPEDIDOITEM", "", null, TransactionDB);
                    await PVPedidoItemDAO.Salvar(Item);
                }
                catch (Exception ex)
                {
                    ListErros.Add(ex.Message);
                }
            }
        }
    }
}
