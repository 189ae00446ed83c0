/*
 * Declares the data-access contract for Oportunidade records and the records attached to them:
 * products, competitors, machines, notes, history, status types and display settings. It extends
 * IRepository<Oportunidade>, so an implementer must also supply that generic contract's members.
 * Reads return lists keyed by opportunity, product-line or partner ids, and several come in both a
 * synchronous and a Task-returning form. Every save takes a DCTipoOperacao to choose the kind of
 * write. Whole-opportunity saves return a long, while child-record saves return a bool. Every
 * removal returns a bool and takes either the record itself or an id.
 */
using System;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.oportunidade;
using System.Collections.Generic;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.contracts.oportunidade
{
    public interface IOportunidadeRepository : IRepository<Oportunidade>
    {
        /// <summary>
        /// Despite its name this returns a Task, so callers must await it. IDOportunidade is
        /// nullable but defaults to -1, so omitting it passes -1, not null. IdsProduto and IdsGrupo
        /// are single strings rather than lists.
        /// </summary>
        Task<List<Oportunidade>> GetOportunidadesSync(long IDFunil, decimal Situacao, long? IDOportunidade = -1, bool trazerProdutoEServico = true, string IdsProduto = null, string IdsGrupo = null);
        /// <summary>
        /// Synchronous variant without the product and group string filters; only IDFunil and
        /// Situacao are required.
        /// </summary>
        List<Oportunidade> GetOportunidades2(long IDFunil, decimal Situacao, long? IDOportunidade = -1, bool trazerProdutoEServico = true);
        /// <summary>
        /// Widest filter set; every parameter after Situacao is optional. The dates come in two
        /// separate pairs, dataInicial/dataFinal and dataInicialUlt/dataFinalUlt, so each range is
        /// passed independently.
        /// </summary>
        List<Oportunidade> GetOportunidades(long IDFunil, decimal Situacao, long? IDOportunidade = -1, bool trazerProdutoEServico = true, string IdsProduto = null, string IdsGrupo = null, DateTime? dataInicial = null, DateTime? dataFinal = null, long? idCooperado = null, int? filtroVinculoPedido = null, DateTime? dataInicialUlt = null, DateTime? dataFinalUlt = null, long? TipoDeMaquina = null);
        List<ServicoAtendimento> GetServicoOportunidade();
        List<Oportunidade> GetOportunidadesAgenda(long IDLocal);
        List<Oportunidade> GetOportunidadesServico(long IDParceiro);
        /// <summary>
        /// IDOportunidade_Produto defaults to -1, so a call such as GetProdutosOportunidade(7)
        /// passes 7 and -1.
        /// </summary>
        List<Oportunidade_Produto> GetProdutosOportunidade(long IDOportunidade, long IDOportunidade_Produto = -1);
        List<Oportunidade_Concorrente> GetOportunidadeProdutosConcorrente(long IDOportunidade_Produto);
        List<Oportunidade_Concorrente> GetConcorrente(long IDOportunidade_Concorrente);
        /// <summary>
        /// Task-returning twin of GetProdutosOportunidade with the same -1 default.
        /// </summary>
        Task<List<Oportunidade_Produto>> GetProdutosOportunidadeSync(long IDOportunidade, long IDOportunidade_Produto = -1);
        Task<List<EmpresaConcorrente>> GetEmpresasConcorrenteDescricaoNaoExata(long idEmpresa);
        Task<List<EmpresaConcorrente>> GetEmpresasConcorrente(long IDEmpresaConcorrente);
        /// <summary>
        /// The parameter is nullable, but its default is -1 rather than null.
        /// </summary>
        Task<List<EmpresaConcorrenteClasseProduto>> GetEmpresaConcorrenteClassesProduto(long? IDEmpresaConcorrente = -1);
        List<OportunidadeMaquina> GetMaquinasOportunidade(long IDOportunidade);
        List<OportunidadeMaquina> GetMaquinasOportunidadeParceiro(long IDParceiro);
        List<Produto> GetProdutoPorUsuarioEDescricaoOuCodigoSemFilial(long idUsuario, long? idProduto);
        Task<List<MotivoNaoFechamento>> GetMotivosNaoFechamentoAsync();
        Task<List<MotivoNaoFechamento>> GetMotivosNaoFechamentoByUsuarioAsync(long idUsuario);
        List<TipoFormatacaoCaixaOportunidade> GetTiposFormatacaoCaixaOportunidade();
        /// <summary>
        /// Returns a single object rather than a list;
        /// GetTipoExibicaoConteudoCaixaOportunidadeAsync below is its Task-returning twin.
        /// </summary>
        TipoExibicaoConteudoCaixaOportunidade GetTipoExibicaoConteudoCaixaOportunidade();
        Task<TipoExibicaoConteudoCaixaOportunidade> GetTipoExibicaoConteudoCaixaOportunidadeAsync();
        Task<List<ClasseProdutoTotal>> GetTotalProdutosPorClasseProdutoAsync(long IDOportunidade);
        List<PeriodoSegmentacao> GetPeriodoSegmentacoes();
        /// <summary>
        /// Returns the long result as a Task, matching the synchronous Salvar near the end, while
        /// the child-record saves below return only a bool.
        /// </summary>
        Task<long> SalvarAsync(Oportunidade entity, DCTipoOperacao operacao);
        bool SalvarProdutoOportunidade(Oportunidade_Produto produto, DCTipoOperacao operacao);
        bool SalvarOportunidadeProdutoConcorrente(Oportunidade_Concorrente concorrente, DCTipoOperacao operacao);
        bool SalvarMaquinaOportunidade(OportunidadeMaquina produto, DCTipoOperacao operacao);
        bool RemoverProdutoOportunidade(Oportunidade_Produto produto);
        /// <summary>
        /// Takes an opportunity id, whereas RemoverProdutoOportunidade above takes a single product
        /// record.
        /// </summary>
        bool RemoverProdutosDaOportunidade(long IDOportunidade);
        bool RemoverOportunidadeProdutoConcorrente(Oportunidade_Concorrente concorrente);
        /// <summary>
        /// Removes by product-line id, whereas RemoverOportunidadeProdutoConcorrente above takes
        /// one competitor record.
        /// </summary>
        bool RemoverOportunidadeConcorrentesDoProduto(long IDOportunidade_Produto);
        bool RemoverOportunidade(long IDOportunidade);
        bool RemoverMaquinarioOportunidade(OportunidadeMaquina maquina);       
        Oportunidade_Nota GetNota(long IDNota);
        bool SalvarNota(Oportunidade_Nota _NotaOportunidade, DCTipoOperacao Operacao);
        bool RemoverNota(long IDNota);
        List<Oportunidade_Nota> GetNotasOportunidade(long IDOportunidade);
        List<string> GetIconesServicos(long iDOportunidade);
        List<Oportunidade_Historico> GetOportunidade_Historico(long idOportunidade);
        List<Oportunidade_Historico> GetOportunidade_HistoricoRealizado(long idOportunidade);
        List<Oportunidade_Historico> GetOportunidade_HistoricoPlanejado(long idOportunidade);
        /// <summary>
        /// Synchronous form; GetOportunidade_Tipo_StatusAsync below is its async twin, and both
        /// default IDTipoStatus to -1.
        /// </summary>
        List<Oportunidade_Tipo_Status> GetOportunidadeTipoStatus(long IDTipoStatus = -1);
        Task<List<Oportunidade_Tipo_Status>> GetOportunidade_Tipo_StatusAsync(long IDTipoStatus = -1);
        long Salvar(Oportunidade oportunidade, DCTipoOperacao operacao);
        /// <summary>
        /// Takes the user, opportunity and note ids and returns a list of notes rather than a bool.
        /// </summary>
        List<Oportunidade_Nota> ValidarNotasExclusaoEdicao(long IdUsuario, long IdOportunidade, long IdOportunidadeNota);
    }
}
