using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Searches of the payment conditions an order may use.
    /// </summary>
    public class BuscaCondicaoPagamentoBO
    {
        private readonly PVCondicaoPagamentoDAO PVCondicaoPagamentoDAO;

        public BuscaCondicaoPagamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            PVCondicaoPagamentoDAO = new PVCondicaoPagamentoDAO(TransactionDB, Controller, LimitResultados);
        }

        /// <summary>
        /// The conditions in force in the business group of the context, filtered by the
        /// container (description typed, price table, region).
        /// </summary>
        public Task<List<PVCondicaoPagamento>> BuscaCondicaoPagamentoAsync(ContainerBuscaCondicaoPagamento ContainerBuscaCondicaoPagamento)
        {
            return PVCondicaoPagamentoDAO.GetListVigentesDoGrupoEmpresarialContextoAsync(ContainerBuscaCondicaoPagamento);
        }

        /// <summary>
        /// The conditions in force that the order's price table allows.
        /// </summary>
        public Task<List<PVCondicaoPagamento>> BuscaCondicaoPagamentoVigenteNaTaPVTabelaPrecoAsync(ContainerBuscaCondicaoPagamento ContainerBuscaCondicaoPagamento)
        {
            return PVCondicaoPagamentoDAO.BuscaCondicaoPagamentoVigenteNaTaPVTabelaPrecoAsync(ContainerBuscaCondicaoPagamento);
        }
    }
}
