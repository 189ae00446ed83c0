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
    /// Rules over ItemMenuWEB: the reads and writes the screens make, through ItemMenuWebDAO.
    /// </summary>
    public partial class ItemMenuWebBO
    {
        private readonly ItemMenuWebDAO ItemMenuWebDAO;

        public ItemMenuWebBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ItemMenuWebDAO = new ItemMenuWebDAO(TransactionDB, Controller);
        }

        public bool GetExistsPermissaoPorID(long IDItemMenuWeb)
        {
            return ItemMenuWebDAO.GetExistsPermissaoPorID(IDItemMenuWeb);
        }
    }
}
