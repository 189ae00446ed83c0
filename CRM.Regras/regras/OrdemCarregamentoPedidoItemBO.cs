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
    /// Rules over OrdemCarregamentoPedidoItem: the reads and writes the screens make, through OrdemCarregamentoPedidoItemDAO.
    /// </summary>
    public partial class OrdemCarregamentoPedidoItemBO
    {
        private readonly OrdemCarregamentoPedidoItemDAO OrdemCarregamentoPedidoItemDAO;

        public OrdemCarregamentoPedidoItemBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OrdemCarregamentoPedidoItemDAO = new OrdemCarregamentoPedidoItemDAO(TransactionDB, Controller);
        }

        public void Salvar(OrdemCarregamentoPedidoItem OrdemCarregamentoPedidoItem)
        {
            OrdemCarregamentoPedidoItemDAO.Salvar(OrdemCarregamentoPedidoItem);
        }
    }
}
