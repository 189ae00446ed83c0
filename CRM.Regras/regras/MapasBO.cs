using CRM.DAO;
using CRM.DAO.dao;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Regras.exception;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.Regras.regras
{
    /// <summary>
    /// Rules of the map and weather screens: the partner, crop season, property and field pickers
    /// (optionally kept to what a monitoring contract covers), the monitoring contracts, processed
    /// maps and NDVI images of the chosen field, and the request of an application map.
    /// </summary>
    public class MapasBO
    {
        private readonly ITransactionDB TransactionDB;
        private readonly DralaTraController Controller;

        public MapasBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            this.TransactionDB = TransactionDB;
            this.Controller = Controller;
        }

        private static bool Contem(string texto, string busca)
        {
            return string.IsNullOrWhiteSpace(busca) || (texto ?? string.Empty).IndexOf(busca.Trim(), StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private Task<List<ContratoMonitoramento>> ContratosVigentesAsync()
        {
            return new ContratoMonitoramentoDAO(TransactionDB, Controller).GetListVigentesAsync();
        }

        /// <summary>
        /// The user's active partners whose name holds the text; with SomenteMonitorados only
        /// those with a monitoring contract in force.
        /// </summary>
        public async Task<List<Parceiro>> BuscarParceirosAsync(string Descricao, bool SomenteMonitorados = false)
        {
            var parceiros = await new ParceiroDAO(TransactionDB, Controller).GetListParceirosDoUsuarioEUsuarioSuperiorAsync(null, Descricao ?? string.Empty, true);
            if (!SomenteMonitorados)
                return parceiros;
            var comContrato = new HashSet<long>((await ContratosVigentesAsync()).Where(c => c.IDParceiro.HasValue).Select(c => c.IDParceiro.Value));
            return parceiros.Where(p => comContrato.Contains(p.IDParceiro)).ToList();
        }

        /// <summary>
        /// Crop seasons of the business group whose description holds the text; with
        /// SomenteMonitorados only those in which the partner has a monitoring contract in force.
        /// </summary>
        public async Task<List<Safra>> BuscarSafrasAsync(string Descricao, long IDParceiro, bool SomenteMonitorados = false)
        {
            var safras = await Task.Run(() => new SafraDAO(TransactionDB, Controller).GetListPorGrupoEmpresarial(null, Descricao ?? string.Empty));
            if (!SomenteMonitorados)
                return safras;
            var comContrato = new HashSet<long>((await ContratosVigentesAsync()).Where(c => c.IDParceiro == IDParceiro && c.IDSafra.HasValue).Select(c => c.IDSafra.Value));
            return safras.Where(s => comContrato.Contains(s.IDSafra)).ToList();
        }

        /// <summary>
        /// The partner's properties whose name holds the text; with SomenteMonitorados only those
        /// under a monitoring contract in force of the partner (in the crop season, when one is
        /// chosen).
        /// </summary>
        public async Task<List<Propriedade>> BuscarPropriedadesAsync(string Descricao, long IDParceiro, long IDSafra = -1, bool SomenteMonitorados = false)
        {
            var propriedades = (await new PropriedadeDAO(TransactionDB, Controller).GetListPorParceiroAsync(IDParceiro, null))
                .Where(p => Contem(p.Nome, Descricao) || Contem(p.DescricaoLocal, Descricao)).ToList();
            if (!SomenteMonitorados)
                return propriedades;
            var comContrato = new HashSet<long>((await ContratosVigentesAsync())
                .Where(c => c.IDParceiro == IDParceiro && (IDSafra <= 0 || c.IDSafra == IDSafra) && c.IDPropriedade.HasValue)
                .Select(c => c.IDPropriedade.Value));
            return propriedades.Where(p => comContrato.Contains(p.IDPropriedade)).ToList();
        }

        /// <summary>
        /// The fields of the property (through its real-estate link, read from the property when
        /// not given) whose name holds the text; with SomenteMonitorados only the fields the
        /// partner's monitoring contracts of the crop season and property cover.
        /// </summary>
        public async Task<List<Talhaofisico>> BuscarTalhoesAsync(string Descricao, long IDParceiro, long IDSafra, long? IDPropriedade, long IDVinculoImobiliario = -1, bool SomenteMonitorados = false)
        {
            if (IDVinculoImobiliario <= 0 && IDPropriedade.HasValue && IDPropriedade.Value > 0)
                IDVinculoImobiliario = (await new PropriedadeDAO(TransactionDB, Controller).GetAsync(IDPropriedade.Value))?.vi_idVinculoImobiliario ?? -1;
            if (IDVinculoImobiliario <= 0)
                return new List<Talhaofisico>();

            var talhoes = (await new TalhaoFisicoDAO(TransactionDB, Controller).GetListPropriedadeAsync(IDParceiro, IDVinculoImobiliario))
                .Where(t => Contem(t.Nome, Descricao)).ToList();
            if (!SomenteMonitorados)
                return talhoes;

            var monitorados = new HashSet<long>();
            var contratos = await new ContratoMonitoramentoDAO(TransactionDB, Controller).GetListPorParceiroSafraEPropriedadeAsync(IDParceiro, IDSafra, IDPropriedade ?? -1);
            var vinculoDAO = new ContratoMonitoramentoTalhaoFisicoDAO(TransactionDB, Controller);
            foreach (var contrato in contratos)
                foreach (var vinculo in await vinculoDAO.GetListPorContratoMonitoramentoAsync(contrato.IDContratoMonitoramento))
                    if (vinculo.IDTalhaoFisico.HasValue)
                        monitorados.Add(vinculo.IDTalhaoFisico.Value);
            return talhoes.Where(t => monitorados.Contains(t.idtalhaofisico)).ToList();
        }

        /// <summary>The monitoring contracts of the chosen partner, crop season and property.</summary>
        public Task<List<ContratoMonitoramento>> GetListaContratoMonitoramentoAsync(ContainerFiltroMapas Filtros)
        {
            return new ContratoMonitoramentoDAO(TransactionDB, Controller).GetListPorParceiroSafraEPropriedadeAsync(Filtros.IDParceiro, Filtros.IDSafra, Filtros.IDPropriedade);
        }

        private Task<List<ContratoMonitoramentoTalhaoFisico>> TalhoesMonitoradosAsync(ContainerFiltroMapas Filtros)
        {
            return new ContratoMonitoramentoTalhaoFisicoDAO(TransactionDB, Controller)
                .GetListPorParceiroSafraPropriedadeETalhaoFisicoAsync(Filtros.IDParceiro, Filtros.IDSafra, Filtros.IDPropriedade, Filtros.IDTalhaoFisico);
        }

        /// <summary>The processed maps (map requests) of the chosen field's monitoring, newest first.</summary>
        public async Task<List<ContainerMapa>> GetListaContainerMapaAsync(ContainerFiltroMapas Filtros)
        {
            var vinculos = new HashSet<long>((await TalhoesMonitoradosAsync(Filtros)).Select(v => v.IDContratoMonitoramentoTalhaoFisico));
            if (vinculos.Count == 0)
                return new List<ContainerMapa>();
            return (await new MapaSolicitacaoDAO(TransactionDB, Controller).GetListAsync())
                .Where(m => m.IDContratoMonitoramentoTalhaoFisico.HasValue && vinculos.Contains(m.IDContratoMonitoramentoTalhaoFisico.Value))
                .OrderByDescending(m => m.DataAvaliacao)
                .Select(m => new ContainerMapa { IDMapaSolicitacao = m.IDMapaSolicitacao, DataAvaliacao = m.DataAvaliacao })
                .ToList();
        }

        /// <summary>The NDVI images of the chosen field's monitoring, newest first.</summary>
        public async Task<List<MapaImagemNDVI>> GetListaImagensNDVIAsync(ContainerFiltroMapas Filtros)
        {
            var imagemDAO = new MapaImagemNDVIDAO(TransactionDB, Controller);
            var imagens = new List<MapaImagemNDVI>();
            foreach (var vinculo in await TalhoesMonitoradosAsync(Filtros))
                imagens.AddRange(await imagemDAO.GetListaPorTalhaoMonitoradoAsync(vinculo.IDContratoMonitoramentoTalhaoFisico));
            return imagens.OrderByDescending(i => i.DataHoraImagem).ToList();
        }

        /// <summary>
        /// Records the application map asked for a map request: its flow rate and one row for each
        /// incidence it treats. The request must exist and name at least one incidence.
        /// </summary>
        public async Task SolicitarMapaAplicacaoAsync(ContainerMapaAplicacao ContainerMapaAplicacao)
        {
            if (ContainerMapaAplicacao == null || ContainerMapaAplicacao.IDMapaSolicitacao <= 0)
                throw new RegraNegocioException("Selecione o mapa para solicitar o mapa de aplicação.");
            if (ContainerMapaAplicacao.ListaMapaIncidencia == null || ContainerMapaAplicacao.ListaMapaIncidencia.Count == 0)
                throw new RegraNegocioException("Selecione ao menos uma incidência para o mapa de aplicação.");
            if (ContainerMapaAplicacao.Vazao.HasValue && ContainerMapaAplicacao.Vazao.Value <= 0)
                throw new RegraNegocioException("A vazão deve ser maior que zero.");

            var controller = Controller ?? DralaTraController.Instance;
            var mapaAplicacao = new MapaAplicacao
            {
                IDMapaAplicacao = controller.GetNextID("MAPAAPLICACAO", "", null, TransactionDB),
                IDMapaSolicitacao = ContainerMapaAplicacao.IDMapaSolicitacao,
                Vazao = ContainerMapaAplicacao.Vazao
            };
            await new MapaAplicacaoDAO(TransactionDB, Controller).SaveChangesAsync(mapaAplicacao);

            var incidenciaDAO = new MapaAplicacaoIncidenciaDAO(TransactionDB, Controller);
            foreach (var incidencia in ContainerMapaAplicacao.ListaMapaIncidencia)
            {
                await incidenciaDAO.SaveChangesAsync(new MapaAplicacaoIncidencia
                {
                    IDMapaAplicacaoIncidencia = controller.GetNextID("MAPAAPLICACAOINCIDENCIA", "", null, TransactionDB),
                    IDMapaAplicacao = mapaAplicacao.IDMapaAplicacao,
                    IDMapaIncidencia = incidencia.IDMapaIncidencia
                });
            }
        }
    }

    /// <summary>Map requests (MAPASOLICITACAO).</summary>
    public class MapaSolicitacaoBO
    {
        private readonly MapaSolicitacaoDAO MapaSolicitacaoDAO;

        public MapaSolicitacaoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MapaSolicitacaoDAO = new MapaSolicitacaoDAO(TransactionDB, Controller);
        }

        public Task<MapaSolicitacao> GetAsync(long IDMapaSolicitacao)
        {
            return MapaSolicitacaoDAO.GetGenericAsync(IDMapaSolicitacao);
        }
    }

    /// <summary>Points of an incidence map (MAPAINCIDENCIAPONTO).</summary>
    public class MapaIncidenciaPontoBO
    {
        private readonly MapaIncidenciaPontoDAO MapaIncidenciaPontoDAO;

        public MapaIncidenciaPontoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            MapaIncidenciaPontoDAO = new MapaIncidenciaPontoDAO(TransactionDB, Controller);
        }

        public Task<List<MapaIncidenciaPonto>> GetListaPorMapaIncidenciaAsync(long IDMapaIncidencia)
        {
            return MapaIncidenciaPontoDAO.GetListaPorMapaIncidenciaAsync(IDMapaIncidencia);
        }
    }

    /// <summary>Monitoring contracts (CONTRATOMONITORAMENTO).</summary>
    public class ContratoMonitoramentoBO
    {
        private readonly ContratoMonitoramentoDAO ContratoMonitoramentoDAO;

        public ContratoMonitoramentoBO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
        {
            ContratoMonitoramentoDAO = new ContratoMonitoramentoDAO(TransactionDB, Controller);
        }

        public Task<List<ContratoMonitoramento>> GetListPorParceiroSafraEPropriedadeAsync(long IDParceiro, long IDSafra, long IDPropriedade)
        {
            return ContratoMonitoramentoDAO.GetListPorParceiroSafraEPropriedadeAsync(IDParceiro, IDSafra, IDPropriedade);
        }
    }
}
