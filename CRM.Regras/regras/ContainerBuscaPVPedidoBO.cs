using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over ContainerBuscaPVPedido: the reads and writes the screens make, through ContainerBuscaPVPedidoDAO.
    /// </summary>
    public partial class ContainerBuscaPVPedidoBO
    {
        private readonly ContainerBuscaPVPedidoDAO ContainerBuscaPVPedidoDAO;

        public ContainerBuscaPVPedidoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContainerBuscaPVPedidoDAO = new ContainerBuscaPVPedidoDAO(TransactionDB, Controller);
        }

        public Task<List<ContainerBuscaPVPedido>> GetListParaGridPedido(ContainerBuscaPVPedidoParam Parametros)
        {
            return ContainerBuscaPVPedidoDAO.GetListParaGridPedido(Parametros);
        }
    }
}
