using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.safra;
using System.Threading.Tasks;
using Domain = com.pelnedex.crm.domain;

namespace com.pelnedex.crm.contracts.produto
{
    /// <summary>
    /// Contract for product lookups used by recommendations, input plans and stock checks. It also
    /// holds a few harvest lookups that return Safra or harvest data rather than products.
    /// </summary>
    public interface IProdutoRepository : IRepository<Domain.produto.Produto>
    {
        #region Recomendacao
        /// <summary>
        /// search defaults to an empty string, so callers may leave it out.
        /// </summary>
        List<Domain.produto.Produto> findProdutosComComposicaoProdutoESazonalidade(string search = "");
        #endregion

        #region PlanoDeInsumo
        /// <returns>
        /// Retorna os produtos do pacote.
        /// </returns>
        /// <param name='idPacote'>
        /// O id do pacote
        /// </param>
        List<Domain.produto.Produto> findProdutosDoPacote(long idPacote, string search);

        /// <returns>
        /// Retorna os produto do nivel Tec
        /// </returns>
        /// <param name='idPacote'>
        /// O id do pacote
        /// </param>
        List<Domain.produto.Produto> findProdutosDoPotNivelTec(long idPacote, string search);

        /// <returns>
        /// Retorna o ID da Safra anterior.
        /// </returns>
        /// <param name='idSafra'>
        /// O Id da safra
        decimal findIDSafraAnterior(long idSafra);

        /// <returns>
        /// Retorna a Safra pela Descrição.
        /// </returns>
        /// <param name='descricao'>
        /// Descrição da Safra
        Safra findSafraPorDescricao(string descricao = "");

        /// <returns>
        /// Retorna a descrição da Safra pelo Id.
        /// </returns>
        /// <param name='idSafra'>
        /// Id da Safra
        string findDescricaoSafra(long idSafra);

        /// <returns>
        /// Retorna os produtos.
        /// </returns>
        /// <param name='idCondicaoDePagamento'>
        /// Id da condição de pagamento.
        /// </param>
        /// <param name='dataInicioAtendimento'>
        /// Data de início do atendimento.
        /// </param>
        List<Domain.produto.Produto> findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamento(long idCondicaoDePagamento, 
                                                                                                        DateTime dataInicioAtendimento);
        #endregion

        /// <returns>
        /// Metodo que retorna se o produto requer safra ou não.
        /// </returns>
        /// <param name='idProduto'>
        /// Id do produto.
        /// </param>
        bool ProdutoRequerSafra(long idProduto);

        /// <returns>
        /// Metodo que verifica se o produto tem tabela de preço pela condicao de pagamento.
        /// </returns>
        /// <param name='idCondicaoDePagamento'>
        /// Id da condicao de pagamento.
        /// </param>
        /// <param name='idProduto'>
        /// Id do produto.
        /// </param>
        bool ProdutoTemTabelaDePreco(long idCondicaoDePagamento, long idProduto);

        /// <summary>
        /// The silage, feed, hay and pre-dried lookups come in pairs. The overload without
        /// arguments takes no inspection, while the ComEstoque overload is scoped to the inspection
        /// passed as IdVistoria.
        /// </summary>
        List<Domain.produto.Produto> GetProdutoSilagem();
        List<Domain.produto.Produto> GetProdutoSilagemComEstoque(long IdVistoria);
        List<Domain.produto.Produto> GetProdutoRacao();
        List<Domain.produto.Produto> GetProdutoRacaoComEstoque(long IdVistoria);
        List<Domain.produto.Produto> GetProdutoFeno();
        List<Domain.produto.Produto> GetProdutoFenoComEstoque(long IdVistoria);
        List<Domain.produto.Produto> GetProdutoPreSecado();
        List<Domain.produto.Produto> GetProdutoPreSecadoComEstoque(long IdVistoria);

        /// <summary>
        /// Busca produto por Id, Descrição
        /// </summary>
        /// <param name="IDProduto">Id produto</param>
        /// <returns>Produto preenchido com Id Descrição</returns>
        Task<Produto> GetIdAndDescricaoPorIdAsync(long IDProduto);
    }
}
