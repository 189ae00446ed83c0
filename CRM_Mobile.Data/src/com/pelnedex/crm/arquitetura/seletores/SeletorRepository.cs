/*
 * Supplies the option lists that the app's selection pickers show, mostly by forwarding to a
 * repository singleton. Many calls scope their query to the current business group or user, read
 * from MobileContext.Instance on every call. Some methods return an empty list without querying
 * when a needed id is null. Some filter or reshape the fetched rows in memory, and some build
 * fixed lists without any query. Static methods need no instance, while the others go through the
 * lazily created Instance.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.agente;
using com.pelnedex.crm.arquitetura.repository.cidade;
using com.pelnedex.crm.arquitetura.repository.condicaopagamento;
using com.pelnedex.crm.arquitetura.repository.desenvolvimento;
using com.pelnedex.crm.arquitetura.repository.estadio;
using com.pelnedex.crm.arquitetura.repository.graudeescolaridade;
using com.pelnedex.crm.arquitetura.repository.graudeinfluencia;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.arquitetura.repository.plantiocolheita;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.arquitetura.repository.safra;
using com.pelnedex.crm.arquitetura.repository.segmentacao2;
using com.pelnedex.crm.arquitetura.repository.stand;
using com.pelnedex.crm.arquitetura.repository.tabelaprecofrete;
using com.pelnedex.crm.arquitetura.repository.tabelapreco;
using com.pelnedex.crm.arquitetura.repository.tiponegociacao;
using com.pelnedex.crm.arquitetura.repository.tipodocumentocobranca;
using com.pelnedex.crm.arquitetura.repository.uniformidade;
using com.pelnedex.crm.arquitetura.repository.unidadefederativa;
using com.pelnedex.crm.arquitetura.repository.usuario;
using com.pelnedex.crm.arquitetura.repository.usuariofilial;
using com.pelnedex.crm.domain.agente;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.desenvolvimento;
using com.pelnedex.crm.domain.estadio;
using com.pelnedex.crm.domain.estadocivil;
using com.pelnedex.crm.domain.filial;
using com.pelnedex.crm.domain.graudeescolaridade;
using com.pelnedex.crm.domain.graudeinfluencia;
using com.pelnedex.crm.domain.idioma;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.domain.operadora;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using com.pelnedex.crm.domain.segmentacao2;
using com.pelnedex.crm.domain.stand;
using com.pelnedex.crm.domain.tabelaprecofrete;
using com.pelnedex.crm.domain.tabelapreco;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.time;
using com.pelnedex.crm.domain.tiponegociacao;
using com.pelnedex.crm.domain.tipodocumentocobranca;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.domain.uniformidade;
using com.pelnedex.crm.domain.usuariofilial;
using com.pelnedex.crm.domain.vinculoimobiliario;
using com.pelnedex.crm.domain.oportunidade;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade;
using System.Linq;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository.local;
using com.pelnedex.crm.arquitetura.repository.vinculoimobiliario;

namespace com.pelnedex.crm.arquitetura.seletores
{
    public class SeletorRepository : Repository
    {
        #region Variáveis
        /// <summary>
        /// Created on the first read of Instance; every later read returns that same object.
        /// </summary>
        private static SeletorRepository instance;
        public static SeletorRepository Instance
        {
            get
            {
                if (instance == null)
                    instance = new SeletorRepository();
                return instance;
            }
        }

        // ---------- Tabelas ---------- //
        private static StandRepository standDAO = StandRepository.Instance;
        /// <summary>
        /// Like standDAO above, each of these static fields reads its repository's Instance once,
        /// when this type's static fields initialize, and every call below then shares those
        /// references.
        /// </summary>
        private static UniformidadeRepository uniformidadeDAO = UniformidadeRepository.Instance;
        private static PlantioColheitaRepository plantioColheitaDAO = PlantioColheitaRepository.Instance;
        private static DesenvolvimentoRepository desenvolvimentoDAO = DesenvolvimentoRepository.Instance;
        private static EstadioRepository estarioDAO = EstadioRepository.Instance;
        private static ParceiroRepository parceiroDAO = ParceiroRepository.Instance;
        private static GrauEscolaridadeRepository grauEscolaridadeDAO = GrauEscolaridadeRepository.Instance;
        private static GrauInfluenciaRepository grauInfluenciaDAO = GrauInfluenciaRepository.Instance;
        private static Segmentacao2Repository segmentacaoDAO = Segmentacao2Repository.Instance;
        private static UnidadeFederativaRepository unidadeFederativaDAO = UnidadeFederativaRepository.Instance;
        private static CidadeRepository cidadeDAO = CidadeRepository.Instance;
        private static SafraRepository safraDAO = SafraRepository.Instance;


        #endregion

        #region SPs

        public List<Parceiro> findParceirosDoUsuario()
        {
            // The user's partners, with permitirSelecionarPrimeiro on and
            // pesquisaPorParceiroSuperior off; how those flags change the query is decided inside
            // ParceiroRepository.
            return parceiroDAO.findParceirosDoUsuario(permitirSelecionarPrimeiro: true, pesquisaPorParceiroSuperior: false);
        }

        public static List<Safra> Safras()
        {
            // Harvests of the business group currently held by MobileContext, so the result
            // follows whichever group is active at call time.
            return safraDAO.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial());
        }

        /// <summary>
        /// The defaults IDSafra -1 and Vigentes false are forwarded unchanged, together with the
        /// current business group.
        /// </summary>
        public static async Task<List<Safra>> SafraByIDAsync(long? IDSafra = -1, bool Vigentes = false)
        {
            return await safraDAO.findSafrasDoGrupoByIDSafraAsync(MobileContext.Instance.getIdGrupoEmpresarial(), IDSafra, Vigentes);
        }

        public static async Task<List<Safra>> SafrasAsync()
        {
            return await safraDAO.findSafrasDoGrupoAsync(MobileContext.Instance.getIdGrupoEmpresarial());
        }

        public static async Task<List<Safra>> GetListAtivasByCultura(long IDCultura, long idGrupo)
        {
            return await safraDAO.GetListAtivasByCultura(IDCultura, idGrupo);
        }

        /// <summary>
        /// Date overload of Safras: passes the date and a fixed false as the third argument,
        /// alongside the current group.
        /// </summary>
        public static List<Safra> Safras(DateTime? data)
        {
            return safraDAO.findSafrasDoGrupo(MobileContext.Instance.getIdGrupoEmpresarial(), data, false);
        }

        public List<Stand> Stands()
        {
            return standDAO.findStands();
        }

        public List<Uniformidade> Uniformidades()
        {
            return uniformidadeDAO.findUniformidades(MobileContext.Instance.getIdGrupoEmpresarial());
        }

        public List<VinculoImobiliario> PropriedadesDoParceiro(long idParceiro, bool porParceiroSuperior)
        {
            return VinculoImobiliarioRepository.Instance.FindPropriedadesParceiro(idParceiro, porParceiroSuperior);
        }

        public List<Desenvolvimento> Desenvolvimentos()
        {
            return desenvolvimentoDAO.findDesenvolvimentos(MobileContext.Instance.getIdGrupoEmpresarial());
        }

        public List<Talhao> TalhoesDoParceiro(long idParceiro, long? idVinculoImobiliario, long? idSafra)
        {
            // Both ids are required: with idVinculoImobiliario 5 and idSafra null, no query runs
            // and a new empty list is returned, so callers never get null here.
            if (idVinculoImobiliario != null && idSafra != null)
                return plantioColheitaDAO.findTalhoesPorParceiro(idParceiro, (long)idVinculoImobiliario, (long)idSafra);
            else
                return new List<Talhao>();
        }

        public List<Estadio> Estagios(long? idSafra)
        {
            // Without a harvest id there is nothing to filter stages by, so a new empty list is
            // returned instead of querying.
            if (idSafra != null)
            {
                return estarioDAO.findEstadios(MobileContext.Instance.getIdGrupoEmpresarial(), (long)idSafra);
            }
            else
            {
                return new List<Estadio>();
            }
        }

        public List<GrauEscolaridade> GrausEscolaridade()
        {
            // Unlike its neighbours, uses the repository's generic Select rather than a named
            // finder.
            return grauEscolaridadeDAO.Select();
        }

        public List<GrauInfluencia> GrauInfluencia()
        {
            return grauInfluenciaDAO.findGrausInfluencia();
        }

        public List<Segmentacao2> Segmentacao()
        {
            return segmentacaoDAO.findSegmentacao();
        }

        public List<Segmentacao2> BuscaSegmentacao()
        {
            return segmentacaoDAO.BuscaSegmentacao();
        }

        public List<Operadora> Operadoras()
        {
            // Phone operators, and the teams and marital statuses below, are all served by the
            // partner repository.
            return parceiroDAO.findOperadoras();
        }

        public List<Time> Times()
        {
            return parceiroDAO.findTimes();
        }

        public List<EstadoCivil> EstadoCivil()
        {
            return parceiroDAO.findEstadoCivil();
        }

        public async Task<List<Idioma>> Idioma()
        {
            return await parceiroDAO.findIdiomasAsync();
        }

        public List<UnidadeFederativa> Estados()
        {
            return unidadeFederativaDAO.findUnidadeFederativa();
        }

        public List<Cidade> Cidades(long idUnidadeFederativa)
        {
            return cidadeDAO.GetPorUF(idUnidadeFederativa);
        }

        /// <summary>
        /// The query always receives three fixed false arguments after countRegistros.
        /// incluirEndereco and ConfigExibirCidadeNoLocal do not change the query; they only shape
        /// the labels copied in the projection below.
        /// </summary>
        public static List<Local> LocalEntregaFaturamentoPorParceiro(long idParceiro, bool pesquisaPorParceiroSuperior, bool incluirEndereco = false, bool trazerApenasAtivos = false, bool countRegistros = false, bool ConfigExibirCidadeNoLocal = false)
        {
            return 
                LocalRepository.Instance.findLocaisPorParceiro(
                    idParceiro, 
                    pesquisaPorParceiroSuperior,
                    trazerApenasAtivos, 
                    countRegistros,
                    false,
                    false,
                    false)
                    .Select(local =>
                    {
                        // Each row becomes a fresh Local that copies only these seven fields, so
                        // any other field of the fetched row keeps its default in the result.
                        var localAux = new Local();
                        localAux.idLocal = local.idLocal;
                        // With cidadeDescricao "Rio Verde" and descLocal "Fazenda A" the label
                        // becomes "Rio Verde - Fazenda A"; a null city is concatenated as empty,
                        // giving " - Fazenda A".
                        localAux.descLocal = ConfigExibirCidadeNoLocal ? local.cidadeDescricao+" - "+local.descLocal : local.descLocal;
                        // With incluirEndereco, parts are joined by " - ": descricao "Sede",
                        // endereco "Rua 1" and city "Jataí" in "GO" give "Sede - Rua 1 - Jataí -
                        // GO". A part for which IsNullOrEmpty is true interpolates as empty, and
                        // siglaUF appears only together with a city.
                        localAux.descricao = !incluirEndereco ? local.descricao : $"{ (!local.descricao.IsNullOrEmpty() ? local.descricao : null) }{ (!local.endereco.IsNullOrEmpty() ? " - " + local.endereco : null) }{ (!local.cidadeDescricao.IsNullOrEmpty() ? " - " + local.cidadeDescricao + " - " + local.siglaUF : null) }";
                        localAux.endereco = local.endereco;
                        localAux.idCidade = local.idCidade;
                        localAux.cidadeDescricao = local.cidadeDescricao;
                        localAux.numeroParcelas = local.numeroParcelas;

                        return localAux;
                    })
                    .ToList();
        }

        /// <summary>
        /// Named arguments fix the search to the superior partner, active sites only, address
        /// included and no count; only the cobrança and faturamento/entrega restrictions vary per
        /// call.
        /// </summary>
        public static async Task<List<Local>> LocalEntregaFaturamentoPorParceiroAsync(long idParceiro, bool? apenasLocalCobranca = false, bool restringirFaturamentoEntrega = true)
        {
            return await
                LocalRepository.Instance.findLocaisPorParceiroAsync(
                    idParceiro: idParceiro,
                    pesquisaPorParceiroSuperior: true,
                    countRegistros: false,
                    apenasAtivos: true,
                    incluirEnderecoNaSelect: true,
                    apenasLocalCobranca: apenasLocalCobranca,
                    restringirFaturamentoEntrega: restringirFaturamentoEntrega);
        }

        /// <summary>
        /// Arguments are passed by position, so their meaning follows the parameter order of
        /// findLocaisPorParceiroAsync. Unlike the method above, restringirFaturamentoEntrega
        /// defaults to false here.
        /// </summary>
        public static async Task<List<Local>> LocalFaturamentoPorParceiroAsync(long idParceiro, bool? apenasLocalCobranca = false, bool restringirFaturamentoEntrega = false)
        {
            return await
                LocalRepository.Instance.findLocaisPorParceiroAsync(
                    idParceiro,
                    true,
                    true, false,
                    true,
                    apenasLocalCobranca,
                    false,
                    restringirFaturamentoEntrega);
        }

        /// <summary>
        /// Same fixed settings as LocalEntregaFaturamentoPorParceiroAsync (superior partner, active
        /// only, address included), but synchronous and without the extra restrictions.
        /// </summary>
        public static List<Local> LocalEntregaFaturamentoPorParceiroPedido(long idParceiro)
        {
            return
                LocalRepository.Instance.findLocaisPorParceiro(
                    idParceiro: idParceiro,
                    pesquisaPorParceiroSuperior: true,
                    countRegistros: false,
                    apenasAtivos: true,
                    incluirEnderecoNaSelect: true);
        }

        public static async Task<List<Local>> LocalEntregaFaturamentoPorParceiroPedidoAsync(long idParceiro)
        {
            // Positional call with every value fixed except idParceiro; the last argument is
            // passed as true.
            return await LocalRepository.Instance.findLocaisPorParceiroAsync(
                    idParceiro,
                    true,
                    true,
                    false,
                    true,
                    false,
                    false,
                    true);
        }

        public static List<TipoNegociacao> TipoNegociacao()
        {
            return TipoNegociacaoRepository.Instance.findTipoNegociacao();
        }

        public static async Task<List<TipoNegociacao>> TipoNegociacaoAsync()
        {
            return await TipoNegociacaoRepository.Instance.findTipoNegociacaoAsync();
        }

        /// <summary>
        /// Payment conditions for an order: by the order's date (pedidoDataCadastro), billing site
        /// (pedidoIDLocal) and, with restringeLocal, the user's delivery branches.
        /// </summary>
        public static List<CondicaoDePagamento> CondicaoDePagamento(DateTime? pedidoDataCadastro, long? pedidoIDLocal, bool restringeLocal = false)
        {
            return CondicaoDePagamentoRepository.Instance.findCondicaoDePagamento(pedidoDataCadastro, pedidoIDLocal, restringeLocal);
        }

        public static async Task<List<CondicaoDePagamento>> CondicaoDePagamentoAsync(DateTime? dataAtendimento, long? idLocalFaturamento)
        {
            return await CondicaoDePagamentoRepository.Instance.findCondicaoDePagamentoAsync(dataAtendimento, idLocalFaturamento);
        }

        public static async Task<List<CondicaoDePagamento>> findCondicaoDePagamentoPorTabelaPrecoAsync(DateTime? dataAtendimento, long? idLocalFaturamento, long idTabelaPreco, long idFilialEntrega, long idProduto)
        {
            return await CondicaoDePagamentoRepository.Instance.findCondicaoDePagamentoPorTabelaPrecoAsync(dataAtendimento, idLocalFaturamento, idTabelaPreco, idFilialEntrega, idProduto);
        }

        /// <summary>
        /// The default of -1 is forwarded unchanged; the repository decides what that id selects.
        /// </summary>
        public static List<TipoDocumentoCobranca> TipoDocumentoCobranca(long idTipoDocumentoCobranca = -1)
        {
            return TipoDocumentoCobrancaRepository.Instance.findTipoDocumentoCobranca(idTipoDocumentoCobranca);
        }

        public static async Task<List<com.pelnedex.crm.domain.tipodocumentocobranca.TipoDocumentoCobranca>> TipoDocumentoCobrancaAsync(long idTipoDocumentoCobranca = -1)
        {
            return await TipoDocumentoCobrancaRepository.Instance.findTipoDocumentoCobrancaAsync(idTipoDocumentoCobranca);
        }

        public static List<Parceiro> ProdutoresDesbloqueados()
        {
            return ParceiroRepository.Instance.findProdutoresDesbloqueados();
        }

        public static List<Produto> ProdutosVigentes(long idCondicaoDePagamento, DateTime dataInicioAtendimento)
        {
            return ProdutoRepository.Instance.findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamento(idCondicaoDePagamento, dataInicioAtendimento);
        }

        public static async Task<List<Produto>> ProdutosVigentesAsync(long idCondicaoDePagamento, DateTime dataInicioAtendimento, long? IDFilialEstoque = null)
        {
            return await ProdutoRepository.Instance.findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoAsync(idCondicaoDePagamento, dataInicioAtendimento, IDFilialEstoque);
        }

        public static List<ItemTabelaPreco> TabelaPrecoPorProduto(long idProduto)
        {
            // Issues the same call as TabelaPrecoPorVendedorProduto below, with null for both
            // trailing filters, so the two return the same rows.
            return TabelaPrecoRepository.Instance.findTabelaPrecoPorVendedorProduto(idProduto, null, null);
        }

        public static List<ItemTabelaPreco> TabelaPrecoPorVendedorProduto(long idProduto)
        {
            return TabelaPrecoRepository.Instance.findTabelaPrecoPorVendedorProduto(idProduto, null, null);
        }

        public static List<TabelaPrecoFrete> TabelaPrecoFretePorVendedorLocalCondicaoDePagamentoETipoFrete(long idLocal, long idCondicaoDePagamento, int tipoFrete)
        {
            return TabelaPrecoFreteRepository.Instance.findTabelaPrecoFretePorVendedorLocalCondicaoDePagamentoETipoFrete(idLocal, idCondicaoDePagamento, tipoFrete);
        }

        public static async Task<List<Agente>> AgentesAsync()
        {
            return await AgenteRepository.Instance.findAgentesAsync();
        }

        public static List<Agente> Agentes()
        {
            return AgenteRepository.Instance.findAgentes();
        }

        public static List<Filial> Filiais()
        {
            // Branches of the user currently held by MobileContext, read through the user
            // repository rather than UsuarioFilialRepository.
            return UsuarioRepository.Instance.findFiliaisDoUsuario(MobileContext.Instance.getIdUsuario());
        }

        public static List<UsuarioFilial> FiliaisDoUsuario()
        {
            // Every user-branch row is fetched, and only those with vigente set are kept, filtered
            // in memory.
            return UsuarioFilialRepository.Instance.findFiliaisDoUsuario().Where(s => s.vigente).ToList();
        }
        public static async Task<List<UsuarioFilial>> FiliaisDoUsuarioAsync()
        {
            return (await UsuarioFilialRepository.Instance.findFiliaisDoUsuarioAsync()).Where(s => s.vigente).ToList();
        }
        public static async Task<List<UsuarioFilial>> CentrosDistribuicaoDoUsuarioAsync()
        {
            // Forwards directly, so distribution centres and distribution branches are the same
            // list.
            return await FiliaisDistribuicaoDoUsuarioAsync();
        }
        public static async Task<List<UsuarioFilial>> FiliaisDistribuicaoDoUsuarioAsync()
        {
            // Keeps rows that are both vigente and have centroDistribuicao equal to 1; any other
            // value is excluded.
            return (await UsuarioFilialRepository.Instance.findFiliaisDoUsuarioAsync()).Where(s => s.vigente && s.centroDistribuicao == 1).ToList();
        }

        public static List<VendaDiretaFabricaSeletor> OpcoesVendaDiretaFabrica()
        {
            // A fixed three-option list rebuilt on each call with ids 0, 1 and 2; the property
            // name idVendaDiretaFacricaSeletor is used as declared.
            return new List<VendaDiretaFabricaSeletor>
            {
                new VendaDiretaFabricaSeletor
                {
                    idVendaDiretaFacricaSeletor = 0,
                    descricao = "Não Informado"
                },
                new VendaDiretaFabricaSeletor
                {
                    idVendaDiretaFacricaSeletor = 1,
                    descricao = "Não"
                },
                new VendaDiretaFabricaSeletor
                {
                    idVendaDiretaFacricaSeletor = 2,
                    descricao = "Sim"
                }
            };
        }

        public static List<SituacaoOportunidade> SituacaoOportunidade()
        {
            // Fixed opportunity situations with ids 0 to 3, built fresh on each call and never
            // queried.
            return new List<SituacaoOportunidade>
            {
                new SituacaoOportunidade
                {
                    idSituacaoOportunidade = 0,
                    descricao = "Ativa"
                },
                new SituacaoOportunidade
                {
                    idSituacaoOportunidade = 1,
                    descricao = "Ganha"
                },
                new SituacaoOportunidade
                {
                    idSituacaoOportunidade = 2,
                    descricao = "Perdida"
                },
                new SituacaoOportunidade
                {
                    idSituacaoOportunidade = 3,
                    descricao = "Excluída"
                }
            };
        }

        public static string SituacaoOportunidadeIcon(int idSituacaoOportunidade)
        {
            // Convert.ToInt32 of an int returns it unchanged. Each enum member maps to an icon
            // name, and any id that matches none of the four falls to the default name.
            switch (Convert.ToInt32(idSituacaoOportunidade))
            {
                case (int)enumSituacaoOportunidade.Ativa:
                    return "check";
                case (int)enumSituacaoOportunidade.Ganha:
                    return "thumbs_o_up";
                case (int)enumSituacaoOportunidade.Perdida:
                    return "thumbs_o_down";
                case (int)enumSituacaoOportunidade.Excluida:
                    return "trash";

                default:
                    return "icone_nao_encontrado";
            }
        }

        public static async Task<List<TabelaDePreco>> TabelaPrecoPorVendedor()
        {
            return await TabelaPrecoRepository.Instance.findTabelaPrecoPorVendedor();
        }

        public static async Task<List<CondicaoDePagamento>> findCondicaoPagamentoVendedorPorTabelaPrecoPedidoVenda(DateTime DataAtual, long IDTabelaDePreco, long IDTipoNegociacao)
        {
            // The current date, price table and negotiation type are forwarded unchanged to select
            // the seller's payment conditions.
            return await CondicaoDePagamentoRepository.Instance.findCondicaoPagamentoVendedorPorTabelaPrecoPedidoVenda(DataAtual, IDTabelaDePreco, IDTipoNegociacao);
        }

        public static async Task<List<Cidade>> GetCidadesAsync(long IDFilial)
        {
            // Cities are looked up by branch id rather than by federative unit, unlike Cidades
            // above.
            return await CidadeRepository.Instance.GetCidadesAsync(IDFilial);
        }

        #endregion
    }
}
