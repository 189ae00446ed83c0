using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The price tables (PVTABELAPRECO) an order item may take.
    /// </summary>
    public class PVTabelaPrecoBO
    {
        private readonly PVTabelaPrecoDAO PVTabelaPrecoDAO;

        public PVTabelaPrecoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            PVTabelaPrecoDAO = new PVTabelaPrecoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The tables in force today.
        /// </summary>
        public Task<List<PVTabelaPreco>> GetPVTabelaPrecoAtivasAsync()
        {
            return PVTabelaPrecoDAO.GetListVigentesAsync(null);
        }

        /// <summary>
        /// The tables in force that the payment condition may use (those tied to it, or tied to
        /// no condition) and that the logged-in seller may use (those tied to the seller, or tied
        /// to no seller). Without a condition only the seller filter applies.
        /// </summary>
        public async Task<List<PVTabelaPreco>> GetListByIDPVCondicaoPagamentoEUsuarioLogadoAsyncLint(long? IDPVCondicaoPagamento)
        {
            var Vigentes = await PVTabelaPrecoDAO.GetListVigentesAsync(null);
            if (Vigentes.Count == 0)
                return Vigentes;

            List<long> IDs = Vigentes.Select(t => t.IDPVTabelaPreco).ToList();
            if (IDPVCondicaoPagamento != null)
            {
                IDs = await PVTabelaPrecoDAO.GetListIDsComCondicaoVigenteAsync(IDs, IDPVCondicaoPagamento.Value);
                if (IDs.Count == 0)
                    return new List<PVTabelaPreco>();
            }

            var Permitidas = new HashSet<long>(await PVTabelaPrecoDAO.GetListIDsSemVendedorVigenteAsync(IDs));
            Permitidas.UnionWith(await PVTabelaPrecoDAO.GetListIDsComVendedorVigenteAsync(IDs, Contexto.Instance.IDUsuario));
            return Vigentes.Where(t => Permitidas.Contains(t.IDPVTabelaPreco)).ToList();
        }

        /// <summary>
        /// The first table in force that meets the condition (the projection names what the
        /// caller reads; tables are read whole).
        /// </summary>
        public async Task<PVTabelaPreco> GetEntidadeAsync(Expression<Func<PVTabelaPreco, object>> Campo, Expression<Func<PVTabelaPreco, bool>> Condicao)
        {
            var Vigentes = await PVTabelaPrecoDAO.GetListVigentesAsync(null);
            return Vigentes.FirstOrDefault(Condicao.Compile());
        }

        /// <summary>
        /// The default table of an item: the branch's GLOBALIDTABELAPRECO table when it is in
        /// force, else the first table in force the logged-in seller may use.
        /// </summary>
        public async Task<PVTabelaPreco> GetEntidadePadraoPorIDProdutoAsync()
        {
            if (long.TryParse(new ConfiguracoesDAO().GetValorConfiguracao(Contexto.GLOBALIDTabelaPreco), out long IDTabelaPreco) && IDTabelaPreco > 0)
            {
                var Padrao = await GetEntidadeAsync(t => t, t => t.IDTabelaPreco == IDTabelaPreco || t.IDPVTabelaPreco == IDTabelaPreco);
                if (Padrao != null)
                    return Padrao;
            }
            return (await GetListByIDPVCondicaoPagamentoEUsuarioLogadoAsyncLint(null)).FirstOrDefault();
        }

        /// <summary>
        /// The tables in force the seller may use that price some product of the class (all of
        /// them without a class), shortest term first.
        /// </summary>
        public async Task<List<PVTabelaPreco>> GetListPadraoSugestaoPorIDClasseDeProdutoComPrazoAsync(long? IDClasseDeProduto)
        {
            var Tabelas = await GetListByIDPVCondicaoPagamentoEUsuarioLogadoAsyncLint(null);
            if (IDClasseDeProduto != null && Tabelas.Count > 0)
            {
                var ComClasse = new HashSet<long>(await PVTabelaPrecoDAO.GetListIDsComProdutoDaClasseAsync(Tabelas.Select(t => t.IDPVTabelaPreco), IDClasseDeProduto.Value));
                Tabelas = Tabelas.Where(t => ComClasse.Contains(t.IDPVTabelaPreco)).ToList();
            }
            return Tabelas.OrderBy(t => t.DiasPrev).ToList();
        }

        /// <summary>
        /// The table, when it was in force on the date given (its start, else now); null
        /// otherwise.
        /// </summary>
        public PVTabelaPreco GetEntity(long? IDPVTabelaPreco, DateTime? Data)
        {
            if (IDPVTabelaPreco == null)
                return null;
            var Tabela = PVTabelaPrecoDAO.Get(IDPVTabelaPreco.Value);
            DateTime Referencia = Data ?? DateTime.Now;
            if (Tabela == null || Tabela.DataHoraInicioVigencia > Referencia.AddDays(1) || (Tabela.DataHoraFimVigencia != null && Tabela.DataHoraFimVigencia.Value.Date < Referencia.Date))
                return null;
            return Tabela;
        }
    }
}
