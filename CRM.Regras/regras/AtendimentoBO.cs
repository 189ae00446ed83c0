using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules of the visit (ATENDIMENTO): reading it with its partner and type, saving it, and the
    /// checks made before a new visit is opened or a visit is finished.
    /// </summary>
    public class AtendimentoBO
    {
        private readonly AtendimentoDAO AtendimentoDAO;
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public AtendimentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            AtendimentoDAO = new AtendimentoDAO(TransactionDB, Controller);
        }

        /// <summary>
        /// The visit; with CarregarDependencias also its partner and visit type.
        /// </summary>
        public Atendimento Get(long IDAtendimento, bool CarregarDependencias = false)
        {
            var Atendimento = AtendimentoDAO.GetPorID(IDAtendimento);
            if (CarregarDependencias && Atendimento != null)
                CarregaDependencias(Atendimento);
            return Atendimento;
        }

        public async Task<Atendimento> GetAsync(long IDAtendimento, bool CarregarDependencias = false)
        {
            var Atendimento = await AtendimentoDAO.GetPorIDAsync(IDAtendimento);
            if (CarregarDependencias && Atendimento != null)
                CarregaDependencias(Atendimento);
            return Atendimento;
        }

        private void CarregaDependencias(Atendimento Atendimento)
        {
            Atendimento.ParceiroEntidade = new ParceiroDAO(TransactionDB, Controller).GetPorID(Atendimento.IDParceiro, true);
            if (Atendimento.IDTipoDeAtendimento != null)
                Atendimento.TipoDeAtendimentoEntidade = new TipoDeAtendimentoDAO(TransactionDB, Controller).Get(Atendimento.IDTipoDeAtendimento.Value);
        }

        /// <summary>
        /// Saves the visit the old way (straight INSERT or UPDATE of ATENDIMENTO); a new visit
        /// without an id first takes the next one.
        /// </summary>
        public async Task<bool> SalvarAntigoAsync(Atendimento Atendimento)
        {
            if (Atendimento.IDAtendimento <= 0)
                Atendimento.IDAtendimento = (Controller ?? DralaTraController.Instance).GetNextID("ATENDIMENTO", "", null, TransactionDB);
            return await AtendimentoDAO.GerarAtendimentoAsync(Atendimento);
        }

        /// <summary>
        /// A visit may be finished only once it exists and its objective is given: at least one
        /// service (SERVICOATENDIMENTO) recorded in it. The description is not a stored column,
        /// so it cannot be the test.
        /// </summary>
        public bool LiberaParaFinalizar(long? IDAtendimento)
        {
            return IDAtendimento.HasValue && LiberaParaFinalizar(IDAtendimento.Value);
        }

        public bool LiberaParaFinalizar(long IDAtendimento)
        {
            if (AtendimentoDAO.GetGeneric(IDAtendimento) == null)
                return false;
            return new ServicoAtendimentoDAO(TransactionDB, Controller).GetServicosDoMesmoAtendimento(IDAtendimento).Count > 0;
        }

        /// <summary>
        /// Whether the user already has a visit running today that is not finished (no end
        /// date), and the latest such visit.
        /// </summary>
        public Tuple<bool, Atendimento> VerificaQuantidadeAtendimentoUsuario(long IDUsuario)
        {
            var EmAberto = AtendimentoDAO.GetAtendimentosVigentesPorUsuario(IDUsuario)
                .Where(a => a.dataFim == null)
                .OrderByDescending(a => a.DataInicio)
                .ThenByDescending(a => a.IDAtendimento)
                .ToList();
            return new Tuple<bool, Atendimento>(EmAberto.Count > 0, EmAberto.FirstOrDefault());
        }

        /// <summary>
        /// The kinds of activity recorded in the visit, named in the order of the visit's work
        /// (pre-planting to applied inputs) and joined by commas; empty when none or no visit.
        /// </summary>
        public async Task<string> VerificaAtividadesDoAtendimentoAsync(long IDAtendimento)
        {
            var Atividades = await AtendimentoDAO.VerificaAtividadeExisteNoAtendimentoAsync(IDAtendimento);
            if (Atividades == null)
                return string.Empty;
            var Nomes = new (long? ID, string Nome)[]
            {
                (Atividades.IDPrePlantio, "Pré-plantio"),
                (Atividades.IDPlantio, "Plantio"),
                (Atividades.IDVistoria, "Vistoria"),
                (Atividades.IDOcorrenciaIdentificada, "Ocorrência"),
                (Atividades.IDRecomendacao, "Recomendação"),
                (Atividades.IDColheita, "Colheita"),
                (Atividades.IDServicoAtendimento, "Serviço"),
                (Atividades.IDInsumoAplicado, "Insumo aplicado"),
            };
            return string.Join(", ", Nomes.Where(n => n.ID != null).Select(n => n.Nome));
        }
    }
}
