/*
 * Declares the data-access contracts for Pedido and the records that surround it.
 * IPedidoRepository does not extend IRepository, so its own members are its whole contract. They
 * cover order listing, stock, seller products, registrants and price tables, plus targeted updates
 * of freight, status and block rule. The freight, change-log and approval contracts also stand
 * alone, and only IPedidoVencimentoRepository extends IRepository<PedidoVencimento>.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.estoque;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.registrante;
using com.pelnedex.crm.domain.tabelapreco;

namespace com.pelnedex.crm.contracts.pedido
{
    public interface IPedidoRepository
    {
        List<Pedido> GetListPedidos(long? idParceiro, DateTime? dataInicioAtendimento, DateTime? data, string codigo, string status);

        List<Estoque> findEstoqueProduto(long idProduto, DateTime dataAtual, long? idCondPag);

        /// <summary>
        /// The async form adds idFilial, a stock-source flag and a list of product ids that the
        /// synchronous findEstoqueProduto does not take.
        /// </summary>
        Task<List<Estoque>> findEstoqueProdutoAsync(long idProduto, DateTime dataAtual, long? idCondPag, long? idFilial, bool consultaEstoqueTabelaPrecoEstoque, List<long?> idsProdutosEx);

        List<Produto> findProdutosDoVendedor(DateTime dataAtual, long? idRegistrante, bool trazerProdutoSuperior, long? idProdutoSuperior);

        List<Produto> findProdutosDoVendedor_ConsultaProduto(DateTime dataAtual, long? idRegistrante, bool trazerProdutoSuperior, long? idProdutoSuperior);

        List<TabelaDePreco> findTabelaPrecoPorUsuarioProdutoCondicaoDePagamento(long? idClasseProduto, long? idRegistrante, long? idProduto, long? idCondicaoPagamento, long? idProdutoSuperior);

        /// <summary>
        /// Takes lists of class and product ids where the synchronous version takes single nullable
        /// ids. It also adds a description filter and a flag that chooses whether payment
        /// conditions are fetched.
        /// </summary>
        Task<List<TabelaDePreco>> findTabelaPrecoPorUsuarioProdutoCondicaoDePagamentoAsync(List<long> idsClasseProduto, long? idRegistrante, List<long> idProduto, long? idCondicaoPagamento, long? idProdutoSuperior, string produtoDescricao, bool getCondicaoDePagamento);

        /// <summary>
        /// Takes no payment-condition id, unlike the two price-table lookups above.
        /// </summary>
        Task<List<TabelaDePreco>> findTabelaPrecoPorUsuarioProdutoNaoVigentesAsync(List<long> idsClasseProduto, long? idRegistrante, List<long> idProduto, long? idProdutoSuperior, string produtoDescricao);

        List<Registrante> findRegistrantesDeProduto();

        Task<List<Registrante>> findRegistrantesDeProdutoAsync();

        List<CondicaoDePagamento> findCondicaoPagamentoVendedor(DateTime dataAtual);

        /// <summary>
        /// Returns a string rather than a bool, so the result carries text instead of a plain yes
        /// or no.
        /// </summary>
        string PedidoPodeSerEditado(long idPedido);
        bool ExistePedido(long idPedido);
        bool UpdateFreteCif(long idPedido, bool freteCif);
        /// <summary>
        /// Approval and block state are passed as two separate flags in a single call.
        /// </summary>
        bool UpdateStatus(long idPedido, bool aprovado, bool bloqueado);
        bool UpdateRegraBloqueio(long idPedido, string regraBloqueio);
        bool Excluir(long idPedido);

        /// <summary>
        /// Modelo defaults to "PADRÃO" and exibirSocio to false when omitted.
        /// </summary>
        List<PedidoDeVenda> GetDados_PedidoDeVenda(long IDPedido, string Modelo = "PADRÃO", bool exibirSocio = false);

        List<Produto> findProdutosSuperiores(long? idRegistrante);

        /// <summary>
        /// idatendimento defaults to -1 when omitted.
        /// </summary>
        List<Pedido> findPedidoByAtendimento(long idatendimento = -1);
    }

    public interface IPedidoFreteRepository
    {
        PedidoFrete findPedidoFrete(long idPedidoFrete);

        List<PedidoFrete> findPedidoFretePorPedido(long idPedido);

        bool Salvar(PedidoFrete pedidoFrete);
    }

    public interface IPedidoAlteradoLogRepository
    {
        bool RemoverPorPedido(long idPedido);
    }

    public interface IPedidoVencimentoRepository : IRepository<PedidoVencimento>
    {
        List<PedidoVencimento> GetPorIDPedido(long idPedido);

        /// <summary>
        /// valorTotal is nullable, so null can be passed as the new total.
        /// </summary>
        bool UpdateValorTotal(long idPedidoVencimento, decimal? valorTotal);
    }

    public interface IPedidoAprovacaoRepository
    {
        PedidoAprovacao findPedidoAprovacaoPorPedido(long idPedido);
    }
}
