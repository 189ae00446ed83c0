using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PedidoVendaNegociacaoTroca: the reads and writes the screens make, through PedidoVendaNegociacaoTrocaDAO.
    /// </summary>
    public partial class PedidoVendaNegociacaoTrocaBO
    {
        private readonly PedidoVendaNegociacaoTrocaDAO PedidoVendaNegociacaoTrocaDAO;

        public PedidoVendaNegociacaoTrocaBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PedidoVendaNegociacaoTrocaDAO = new PedidoVendaNegociacaoTrocaDAO(TransactionDB, Controller);
        }

        public Task<List<Silo>> GetSilosLocais(string Descricao = "", long IDLocalFaturamento = -1)
        {
            return PedidoVendaNegociacaoTrocaDAO.GetSilosLocais(Descricao, IDLocalFaturamento);
        }
    }
}
