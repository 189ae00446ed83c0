using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.pedido;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    /// <summary>
    /// Product lists of the multi-selection order priced in parallel: the rows are split among
    /// worker tasks, each pricing its share (RegraPedidoMultiSelecao.CalcularPrecoItemDeAcordoComTabela)
    /// on a repository of its own; rows without a valid price are dropped and the order of the
    /// rows is kept. inicio and quantidade page the result (quantidade 0 = every row from inicio).
    /// </summary>
    public class RegraPedidoMultiSelecaoMultiThread
    {
        private static ItemPedidoMultiSelecaoRepository itemPedidoMultiSelecaoDAO = ItemPedidoMultiSelecaoRepository.Instance;

        /// <summary>
        /// The order's products whose description holds descricaoProduto, in every class, for the
        /// delivery branch and billing site, leaving out the removed payment terms: one row a
        /// product, carrying its payment terms, price tables and price items.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosDaClasseComTabelaPrecoAsync(long idPedidoMultiSelecao, long idFilialEntrega, long idLocalFaturamento, String descricaoProduto,
                                                                                                DateTime? dataAtendimento, List<CondicaoDePagamento> filtroCondicaoDePagamentoRemovidas,
                                                                                                int inicio, int quantidade)
        {
            DateTime data = (dataAtendimento ?? DateTime.Now).Date;
            string filtro = " AND TMP.DESCRICAO LIKE ? ";
            List<object> parametrosFiltro = new List<object> { "%" + (descricaoProduto ?? "") + "%" };

            if ((filtroCondicaoDePagamentoRemovidas?.Count ?? 0) > 0)
            {
                filtro += " AND TMP.IDCONDICAODEPAGAMENTO NOT IN (" + string.Join(", ", filtroCondicaoDePagamentoRemovidas.Select(c => "?")) + ") ";
                parametrosFiltro.AddRange(filtroCondicaoDePagamentoRemovidas.Select(c => (object)c.idCondicaoPagamento));
            }

            var linhas = await itemPedidoMultiSelecaoDAO.findLinhasProdutosTabelaPrecoAsync(idPedidoMultiSelecao, idFilialEntrega, idLocalFaturamento, data, filtro, parametrosFiltro);
            return Paginar(PorProduto(await CalcularPrecosAsync(linhas, data), idPedidoMultiSelecao), inicio, quantidade);
        }

        /// <summary>
        /// The products of the class (and the classes under it) at the user's branch, with no
        /// order: one row a product, carrying its payment terms, price tables and price items.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosDaClasseComTabelaPrecoAsync(long idClasse, DateTime dataAtendimento, int inicio, int quantidade)
        {
            string filtro = @" AND TMP.IDCLASSEDEPRODUTO IN (WITH RECURSIVE SUBCLASSES(IDCLASSEDEPRODUTO) AS (
                                                                 SELECT ?
                                                                 UNION
                                                                 SELECT C.IDCLASSEDEPRODUTO
                                                                   FROM CLASSEDEPRODUTO C
                                                                  INNER JOIN SUBCLASSES S ON C.IDCLASSEDEPRODUTOSUPERIOR = S.IDCLASSEDEPRODUTO)
                                                             SELECT IDCLASSEDEPRODUTO FROM SUBCLASSES) ";

            var linhas = await itemPedidoMultiSelecaoDAO.findLinhasProdutosTabelaPrecoAsync(0, MobileContext.Instance.getIdFilial(), -1, dataAtendimento.Date, filtro, new List<object> { idClasse });
            return Paginar(PorProduto(await CalcularPrecosAsync(linhas, dataAtendimento.Date), 0), inicio, quantidade);
        }

        /// <summary>
        /// One product, or the products similar to it, priced through the product search.
        /// </summary>
        public async Task<List<ItemPedidoMultiSelecao>> findProdutosDaClasseComTabelaPrecoAsync(long idProdutoPesquisa, DateTime dataAtendimento, bool pesquisaPorSimilaridade, int inicio, int quantidade)
        {
            var itens = await itemPedidoMultiSelecaoDAO.PesquisaProdutoMultiSelecaoAsync(idProdutoPesquisa, pesquisaPorSimilaridade, dataAtendimento, 0, 0, 0, 0, 0, 0);
            return itens == null ? null : Paginar(itens, inicio, quantidade);
        }

        private static async Task<List<ItemPedidoMultiSelecao>> CalcularPrecosAsync(List<ItemPedidoMultiSelecao> linhas, DateTime dataAtendimento)
        {
            if (linhas == null || linhas.Count == 0)
                return new List<ItemPedidoMultiSelecao>();

            int tarefas = Math.Max(1, Math.Min(Environment.ProcessorCount, linhas.Count));
            int tamanho = (linhas.Count + tarefas - 1) / tarefas;

            var partes = await Task.WhenAll(Enumerable.Range(0, tarefas).Select(t => Task.Run(() =>
            {
                Repository repositoryJoin = new Repository();
                return linhas.Skip(t * tamanho).Take(tamanho)
                             .Select(l => (linha: l, item: RegraPedidoMultiSelecao.CalcularPrecoItemDeAcordoComTabela(l, dataAtendimento, null, repositoryJoin)))
                             .Where(c => c.item != null)
                             // the priced copy keeps its row's table limits, which the item's detail checks
                             .Select(c => { c.item.precoMaximoTabelaDePreco = c.linha.precoMaximoTabelaDePreco; c.item.precoMinimoTabelaDePreco = c.linha.precoMinimoTabelaDePreco; return c.item; })
                             .ToList();
            })));

            return partes.SelectMany(p => p).ToList();
        }

        /// <summary>
        /// One row a product (its first), with the tree of payment terms, price tables and price
        /// items the screens' columns are built from (item counts of the order given, 0 for none).
        /// </summary>
        private static List<ItemPedidoMultiSelecao> PorProduto(List<ItemPedidoMultiSelecao> linhas, long idPedidoMultiSelecao)
        {
            itemPedidoMultiSelecaoDAO.listProdutoCondicaoDePagamentoItemTabelaPreco(linhas, idPedidoMultiSelecao);
            return linhas.GroupBy(l => l.idProduto).Select(g => g.First()).ToList();
        }

        private static List<ItemPedidoMultiSelecao> Paginar(List<ItemPedidoMultiSelecao> itens, int inicio, int quantidade)
        {
            IEnumerable<ItemPedidoMultiSelecao> pagina = itens.Skip(Math.Max(0, inicio));
            if (quantidade > 0)
                pagina = pagina.Take(quantidade);
            return pagina.ToList();
        }
    }
}
