using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.DAO.log;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over PVCondicaoPagamento: the reads and writes the screens make, through PVCondicaoPagamentoDAO.
    /// </summary>
    public partial class PVCondicaoPagamentoBO
    {
        private readonly PVCondicaoPagamentoDAO PVCondicaoPagamentoDAO;

        public PVCondicaoPagamentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
        {
            PVCondicaoPagamentoDAO = new PVCondicaoPagamentoDAO(TransactionDB, Controller, LimitResultados);
        }

        public Task<PVCondicaoPagamento> GetAsync(long IDPVCondicaoPagamento)
        {
            return PVCondicaoPagamentoDAO.GetAsync(IDPVCondicaoPagamento);
        }

        /// <summary>
        /// The payment terms the order may take: with a price table, the terms in force linked to
        /// it; otherwise the terms in force of the company group (the device keeps no term by
        /// place, so the stock location's city, state, country and region do not narrow them).
        /// </summary>
        public async Task<PVCondicaoPagamentoBuscaOutput> BuscaAsync(PVCondicaoPagamentoBuscaInput Input)
        {
            var Retorno = new PVCondicaoPagamentoBuscaOutput();
            if (Input?.IDPVTabelaPreco > 0)
                Retorno.PVCondicaoPagamentoList = await PVCondicaoPagamentoDAO.GetListVigentesPorTabelaPrecoAsync(Input.IDPVTabelaPreco.Value, Input.DescricaoFiltroRapido);
            else
                Retorno.PVCondicaoPagamentoList = await PVCondicaoPagamentoDAO.GetListVigentesDoGrupoEmpresarialContextoAsync(new ContainerBuscaCondicaoPagamento { ILikeDescricao = Input?.DescricaoFiltroRapido });
            return Retorno;
        }

        /// <summary>
        /// The quick filter of the payment-term picker: the same search narrowed by the typed
        /// text (DescricaoFiltroRapido).
        /// </summary>
        public Task<PVCondicaoPagamentoBuscaOutput> BuscaByDescricaoAsync(PVCondicaoPagamentoBuscaInput Input)
        {
            return BuscaAsync(Input);
        }

        /// <summary>The payment condition with the id; null when no id is given.</summary>
        public Task<PVCondicaoPagamento> GetAsync(long? IDPVCondicaoPagamento)
        {
            return IDPVCondicaoPagamento.HasValue ? GetAsync(IDPVCondicaoPagamento.Value) : Task.FromResult<PVCondicaoPagamento>(null);
        }
    }
}
