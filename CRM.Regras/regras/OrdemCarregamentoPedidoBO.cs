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
    /// Rules over OrdemCarregamentoPedido: the reads and writes the screens make, through OrdemCarregamentoPedidoDAO.
    /// </summary>
    public partial class OrdemCarregamentoPedidoBO
    {
        private readonly OrdemCarregamentoPedidoDAO OrdemCarregamentoPedidoDAO;

        public OrdemCarregamentoPedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            OrdemCarregamentoPedidoDAO = new OrdemCarregamentoPedidoDAO(TransactionDB, Controller);
        }

        public Task<List<OrdemCarregamentoPedido>> GetListPorOrdemCarregamentoAsync(long IDOrdemCarregamento)
        {
            return OrdemCarregamentoPedidoDAO.GetListPorOrdemCarregamentoAsync(IDOrdemCarregamento);
        }

        public Task SalvarAsync(OrdemCarregamentoPedido OrdemCarregamentoPedido)
        {
            return OrdemCarregamentoPedidoDAO.SalvarAsync(OrdemCarregamentoPedido);
        }

        public bool Excluir(long ID)
        {
            return OrdemCarregamentoPedidoDAO.Remove(ID);
        }
    }
}
