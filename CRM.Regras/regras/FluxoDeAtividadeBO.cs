using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules over FluxoDeAtividade: the reads and writes the screens make, through FluxoDeAtividadeDAO.
    /// </summary>
    public partial class FluxoDeAtividadeBO
    {
        private readonly FluxoDeAtividadeDAO FluxoDeAtividadeDAO;

        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public FluxoDeAtividadeBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            FluxoDeAtividadeDAO = new FluxoDeAtividadeDAO(TransactionDB, Controller);
        }

        public Task<FluxoDeAtividade> GetAsync(Int64 IDFluxoDeAtividade, bool somenteVigentes = false)
        {
            return FluxoDeAtividadeDAO.GetAsync(IDFluxoDeAtividade, somenteVigentes);
        }
    
        public Task<List<FluxoDeAtividade>> GetListaFluxoDeAtividadeAsync(string q = "", bool SomenteVigentes = false, Int64? IDFilial = null)
        {
            return FluxoDeAtividadeDAO.GetListFluxoDeAtividadeAsync(q, SomenteVigentes, IDFilial);
        }

        public List<FluxoDeAtividade> GetListaFluxoDeAtividade(string q = "", bool SomenteVigentes = false, Int64? IDFilial = null)
        {
            return FluxoDeAtividadeDAO.GetListFluxoDeAtividade(q, SomenteVigentes, IDFilial);
        }

        /// <summary>
        /// The flow, read as GetAsync(ID, somenteVigentes) reads it; the screens name the
        /// validity filter last.
        /// </summary>
        public Task<FluxoDeAtividade> GetAsync(Int64 IDFluxoDeAtividade, bool CarregaEtapas, bool CarregaAtividades, bool somenteVigentes)
        {
            return FluxoDeAtividadeDAO.GetAsync(IDFluxoDeAtividade, somenteVigentes);
        }

        /// <summary>
        /// Activities received without an order (ORDEM -1) get the next orders of their stage,
        /// in id order, so the flows list them in a fixed sequence.
        /// </summary>
        public void AjustaOrdemAtividadesDosFluxos()
        {
            var AtividadeDAO = new FluxoDeAtividadeEtapaAtividadeDAO(TransactionDB, Controller);
            if (!AtividadeDAO.PrecisaOrdenarAtividadesDoFluxo())
                return;
            var SemOrdem = AtividadeDAO.GetListAsync().GetAwaiter().GetResult()
                .Where(a => a.Ordem == -1)
                .GroupBy(a => a.IDFluxoDeAtividadeEtapa);
            foreach (var Etapa in SemOrdem)
            {
                int Ordem = Math.Max(AtividadeDAO.GetProxOrdem(Etapa.Key), 0);
                foreach (var Atividade in Etapa.OrderBy(a => a.IDFluxoDeAtividadeEtapaAtividade))
                {
                    Atividade.Ordem = ++Ordem;
                    AtividadeDAO.Salvar(Atividade);
                }
            }
        }
    }
}
