using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Searches of the payment conditions an order may use.
    /// </summary>
    public class BuscaCondicaoPagamentoBO
    {
        private readonly PVCondicaoPagamentoDAO PVCondicaoPagamentoDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        /// <summary>
        /// LimitResultados caps the conditions listed; the search in the order's price table always
        /// writes it as its LIMIT, so it defaults to the app's result limit (100), not 0 (none).
        /// </summary>
        public BuscaCondicaoPagamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 100)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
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

        /// <summary>
        /// The instalments the order's payment condition gives on the device (BuscaParcelaBO):
        /// from the order's base date (today when it has none) over its total with freight (the
        /// net total when there is none).
        /// </summary>
        public async Task<List<ContainerParcelaCondicaoPagamento>> BuscaParcelasPorCondicaoAsyncOff(PVPedido PVPedido)
        {
            if (PVPedido?.IDPVCondicaoPagamento == null)
                return null;
            var Parcelas = await new BuscaParcelaBO(TransactionDB, Controller).BuscaParcelasAsync(new ContainerBuscaParcelaParam
            {
                IDPVCondicaoPagamento = PVPedido.IDPVCondicaoPagamento.Value,
                TipoBusca = ContainerBuscaParcelaTipoBusca.BuscaPorCondicaoDePagamento,
                PVCondicaoPagamentoEntidade = PVPedido.PVCondicaoPagamentoEntidade,
                DataBase = PVPedido.DataBaseCondicao ?? DateTime.Today,
                ValorTotal = PVPedido.ValorTotalComFrete ?? PVPedido.ValorTotalLiquido,
                SolicitouGeracaoParcelas = true
            });
            return Parcelas?.Select(p => new ContainerParcelaCondicaoPagamento
            {
                NumeroParcela = p.Numero,
                DataVencimento = p.Vencimento,
                ValorParcela = p.Valor,
                Observacao = p.Observacao,
                RecalculaParcela = p.RecalculaParcela
            }).ToList();
        }
    }
}
