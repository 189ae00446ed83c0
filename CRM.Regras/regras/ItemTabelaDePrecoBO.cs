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
    /// Rules over ItemTabelaDePreco: the reads and writes the screens make, through ItemTabelaDePrecoDAO.
    /// </summary>
    public partial class ItemTabelaDePrecoBO
    {
        private readonly ItemTabelaDePrecoDAO ItemTabelaDePrecoDAO;

        public ItemTabelaDePrecoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ItemTabelaDePrecoDAO = new ItemTabelaDePrecoDAO(TransactionDB, Controller);
        }

        public Task<ItemTabelaDePreco> GetAsync(long IDItemTabelaDePreco)
        {
            return ItemTabelaDePrecoDAO.GetAsync(IDItemTabelaDePreco);
        }

        public Task<ItemTabelaDePreco> GetAsync(long ID, Expression<Func<ItemTabelaDePreco, object>>[] CamposConsulta = null, Expression<Func<ItemTabelaDePreco, object>> CondicaoConsulta = null)
        {
            return ItemTabelaDePrecoDAO.GetGenericAsync(ID, CamposConsulta, CondicaoConsulta);
        }

        /// <summary>
        /// The price-table item; with ApenasVigente only while in force today (null once its
        /// validity has ended or before it starts).
        /// </summary>
        public async Task<ItemTabelaDePreco> GetAsync(long IDItemTabelaDePreco, bool ApenasVigente)
        {
            var Item = await ItemTabelaDePrecoDAO.GetAsync(IDItemTabelaDePreco);
            if (Item != null && ApenasVigente
                && ((Item.DataInicioVigencia != null && Item.DataInicioVigencia.Value.Date > DateTime.Today)
                    || (Item.DataFimVigencia != null && Item.DataFimVigencia.Value.Date < DateTime.Today)))
                return null;
            return Item;
        }
    }
}
