using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.recomendacao;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace com.pelnedex.crm.contracts.recomendacao
{
    /// <summary>
    /// Contract for saving, deleting and querying recommendations, plus the product lookups they
    /// need. It does not extend IRepository, so no generic operations are inherited.
    /// </summary>
    public interface IRecomendacaoRepository
    {
        /// <returns>
        /// Metodo que salva recomendações.
        /// </returns>
        /// <param name='recomendacao'>
        /// A recomendacao.
        /// <param name='novo'>
        /// Se é uma recomendacao nova retorna true caso contrario false
        /// </param>
        bool Salvar(Recomendacao recomendacao, bool? novo = null);

        /// <summary>
        /// Exclui a recomendação.
        /// </summary>
        /// <param name="idRecomendacao">O id da recomendação</param>
        /// <returns>Se a exclusão foi realizada com sucesso.</returns>
        bool Excluir(long idRecomendacao);

        /// <returns>
        /// Metodo que busca recomendações.
        /// </returns>
        /// <param name='idSafra'>
        /// OID da Safra
        /// </param>
        /// <param name='idVinculoImobiliario'>
        /// OID do VImob
        /// </param>
        /// <param name='idPlanoCultivo'>
        /// OID do plano de cultivo
        /// </param>
        List<Recomendacao> findRecomendacoes(long idParceiro, long? idSafra = null, long? idVinculoImobiliario = null, long? idPlanoCultivo = null, long? idOcorrenciaIdentificada = null);

        /// <returns>
        /// Metodo que busca recomendações por atendimento.
        /// </returns>
        /// <param name='idAtendimento'>
        /// OID do atendimento
        /// </param>
        List<Recomendacao> findRecomendacoes_ConsultaRecomendacoesAtendimento(long idAtendimento);

        /// <returns>
        /// Metodo que busca recomendações por atendimento e aplica a agrupação.
        /// </returns>
        /// <param name='idAtendimento'>
        /// OID do atendimento
        /// </param>
        List<Recomendacao> findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado(long idAtendimento, long? idSafra, long? idVinculoImobiliario, long? idTalhao, long? idOcorrenciaIdentificada, long? idTalhaoFisico = null, long? idVariedade = null);

        /// <returns>
        /// Metodo que busca recomendações por id.
        /// </returns>
        /// <param name='idRecomedacao'>
        /// OID da recomendação
        /// </param>
        Recomendacao findRecomendacao(long idRecomedacao);

        /// <returns>
        /// Metodo responsavel por buscar um produto de acordo com a categoria do mesmo.
        /// </returns>
        /// <param name='idClasseProduto'>
        /// OID da classe do produto.
        /// </param>
        List<Produto> findProdutos(long idClasseProduto);

        /// <returns>
        /// Retorna os produtos de uma classe de produto
        /// </returns>
        /// <param name='idClasseProduto'>
        /// OID da classe do produto.
        /// </param>
        List<Produto> findProdutos2(long idClasseProduto);

        /// <returns>
        /// Metodo responsavel por buscar um produto de acordo com a categoria do mesmo.
        /// </returns>
        /// <param name='idClasseProduto'>
        /// OID da classe do produto.
        /// </param>
        Task<List<Produto>> findProdutosSync(long idClasseProduto);

        /// <returns>
        /// Retorna os produtos de uma classe de produto
        /// </returns>
        /// <param name='idClasseProduto'>
        /// OID da classe do produto.
        /// </param>
        Task<List<Produto>> findProdutosSync2(long idClasseProduto);

        /// <returns>
        /// Metodo responsavel por buscar um produto.
        /// </returns>
        /// <param name='idProduto'>
        /// OID de produto.
        /// </param>
        Produto findProduto(long idProduto);
    }
}
