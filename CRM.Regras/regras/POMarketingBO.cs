using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container.POMarketing;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// The marketing plans (POMARKETING) of the user and, for the plan's current version, its
    /// planned activities with the partner, crop, pain point, month activities and the visits
    /// that carried them out.
    /// </summary>
    public class POMarketingBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;
        private readonly POMarketingDAO POMarketingDAO;

        public POMarketingBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
            POMarketingDAO = new POMarketingDAO(TransactionDB, Controller);
        }

        /// <summary>The plans the user reaches, one row per plan (year, code, situation).</summary>
        public List<ContainerPOMarketingListagem> GetListagemPOMarketing()
        {
            return POMarketingDAO.GetContainerListagem();
        }

        /// <summary>
        /// The planned activities of the plan's latest version (every general record of it), each
        /// with its partner, crop, pain point, the activity of each month and the activities
        /// already carried out; an empty list when the plan has no version or nothing planned.
        /// </summary>
        public Task<List<POMarketingPlanejamentoDeAtividade>> GetPlanejamentosDeAtividadesAsync(long IDPOMarketing)
        {
            return Task.Run(() => GetPlanejamentosDeAtividades(IDPOMarketing));
        }

        private List<POMarketingPlanejamentoDeAtividade> GetPlanejamentosDeAtividades(long IDPOMarketing)
        {
            var Versao = new POMarketingVersaoDAO(TransactionDB, Controller).GetUltimaVersao(IDPOMarketing);
            if (Versao == null)
                return new List<POMarketingPlanejamentoDeAtividade>();

            var ListIDGeral = new POMarketingGeralDAO(TransactionDB, Controller).GetListByVersao(Versao.IDPOMarketingVersao)
                .Select(x => x.IDPOMarketingGeral).ToList();
            if (ListIDGeral.Count == 0)
                return new List<POMarketingPlanejamentoDeAtividade>();

            var Planejamentos = new POMarketingPlanejamentoDeAtividadeDAO(TransactionDB, Controller).GetListByListIDPOMarketingGeral(ListIDGeral);
            if (Planejamentos.Count == 0)
                return Planejamentos;

            var Realizadas = new POMarketingPlanejamentoDeAtividadeRealizadaDAO(TransactionDB, Controller)
                .GetListByListIDPlanejamento(Planejamentos.Select(x => x.IDPOMarketingPlanejamentoDeAtividade).ToList());

            var ParceiroDAO = new ParceiroDAO(TransactionDB, Controller);
            var Parceiros = ParceiroDAO.GetListByListIDParceiro(Planejamentos.Select(x => x.IDParceiro).Distinct().ToList())
                .GroupBy(x => x.IDParceiro).ToDictionary(x => x.Key, x => x.First());
            var Culturas = new CulturaDAO(TransactionDB, Controller).GetListByListIDCultura(Planejamentos.Select(x => x.IDCultura).Distinct().ToList())
                .GroupBy(x => x.IDCultura).ToDictionary(x => x.Key, x => x.First());
            var Dores = new DorDAO(TransactionDB, Controller).GetListByListIDDor(Planejamentos.Select(x => x.IDDor).Distinct().ToList())
                .GroupBy(x => x.IdDor).ToDictionary(x => x.Key, x => x.First());

            var IDsServico = Planejamentos.SelectMany(x => new long?[] { x.IDAtividadeParaMes, x.IDAtividadeMes1, x.IDAtividadeMes2, x.IDAtividadeMes3,
                    x.IDAtividadeMes4, x.IDAtividadeMes5, x.IDAtividadeMes6, x.IDAtividadeMes7, x.IDAtividadeMes8, x.IDAtividadeMes9,
                    x.IDAtividadeMes10, x.IDAtividadeMes11, x.IDAtividadeMes12 })
                .Concat(Realizadas.Select(x => (long?)x.IDAtividade))
                .Where(x => x.HasValue).Select(x => x.Value).Distinct().ToList();
            var Servicos = (IDsServico.Count > 0 ? new ServicoDAO(TransactionDB, Controller).GetGetListByListIDServico(IDsServico) : new List<Servico>())
                .GroupBy(x => x.idservico).ToDictionary(x => x.Key, x => x.First());
            Servico ServicoPorID(long? ID) => ID.HasValue && Servicos.TryGetValue(ID.Value, out var s) ? s : null;

            foreach (var Realizada in Realizadas)
                Realizada.AtividadeEntidade = ServicoPorID(Realizada.IDAtividade);

            foreach (var x in Planejamentos)
            {
                x.ParceiroEntidade = Parceiros.TryGetValue(x.IDParceiro, out var p) ? p : null;
                x.CulturaEntidade = Culturas.TryGetValue(x.IDCultura, out var c) ? c : null;
                x.DorEntidade = Dores.TryGetValue(x.IDDor, out var d) ? d : null;
                x.AtividadeParaMes = ServicoPorID(x.IDAtividadeParaMes);
                x.AtividadeMes1Entidade = ServicoPorID(x.IDAtividadeMes1);
                x.AtividadeMes2Entidade = ServicoPorID(x.IDAtividadeMes2);
                x.AtividadeMes3Entidade = ServicoPorID(x.IDAtividadeMes3);
                x.AtividadeMes4Entidade = ServicoPorID(x.IDAtividadeMes4);
                x.AtividadeMes5Entidade = ServicoPorID(x.IDAtividadeMes5);
                x.AtividadeMes6Entidade = ServicoPorID(x.IDAtividadeMes6);
                x.AtividadeMes7Entidade = ServicoPorID(x.IDAtividadeMes7);
                x.AtividadeMes8Entidade = ServicoPorID(x.IDAtividadeMes8);
                x.AtividadeMes9Entidade = ServicoPorID(x.IDAtividadeMes9);
                x.AtividadeMes10Entidade = ServicoPorID(x.IDAtividadeMes10);
                x.AtividadeMes11Entidade = ServicoPorID(x.IDAtividadeMes11);
                x.AtividadeMes12Entidade = ServicoPorID(x.IDAtividadeMes12);
                x.listRealizadas = Realizadas.Where(r => r.IDPOMarketingPlanejamentoDeAtividade == x.IDPOMarketingPlanejamentoDeAtividade).ToList();
            }
            return Planejamentos;
        }
    }
}
