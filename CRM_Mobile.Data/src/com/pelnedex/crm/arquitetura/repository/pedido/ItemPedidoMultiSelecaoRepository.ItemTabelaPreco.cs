/*
 * Turns a flat list of order-selection rows, one row per mix of product, payment condition, price
 * table and price-table item, into a tree hung off one row per product. Both methods take the
 * first row of each product, set its total to the sum over all that product's rows, and give it a
 * list of payment conditions. Each condition holds its price tables, and each table holds that
 * product's price items. The methods differ only in one per-item field: the first counts how many
 * rows of an item belong to the given order, and the second copies the item's due days. Results
 * are written into rows of the passed list, and nothing is returned.
 */
using com.pelnedex.crm.domain.condicaopagamento;
using com.pelnedex.crm.domain.itemtabelapreco;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.domain.tabelapreco;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    public partial class ItemPedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// The row chosen for each product is the first row of its idProduto group, in the order
        /// products first appear in resultado; other rows are not changed. Payment conditions are
        /// collected once for the whole list, so every product receives every non-null condition
        /// found in resultado. On each item, quantidadeItens counts rows with the same product,
        /// condition and item id whose idPedidoMultiSelecao equals the argument. Rows with order id
        /// 0 never count, so passing 0 gives 0 for every item. For example, if four rows match and
        /// two of them have order 7, calling with 7 gives 2.
        /// </summary>
        public void listProdutoCondicaoDePagamentoItemTabelaPreco(List<ItemPedidoMultiSelecao> resultado, long idPedidoMultiSelecao)
        {
            // Produtos
            List<ItemPedidoMultiSelecao> resultadoProduto = resultado.GroupBy(s => new { s.idProduto }).Select(s => s.FirstOrDefault()).ToList();

            // Condições De Pagamento
            List<ItemPedidoMultiSelecao> listCondicoesPagamento = resultado.GroupBy(s => s.idCondicaoDePagamento).Select(s => s.FirstOrDefault()).Where(s => s.idCondicaoDePagamento != null).ToList();

            // The sum is taken before the assignment, so it still includes this row's own original
            // total. For example, rows for product 5 with totals 10, 20 and 30 leave 60 on the
            // first of them.
            foreach (var item in resultadoProduto)
            {
                // Total
                item.total = resultado.Where(s2 => s2.idProduto == item.idProduto).Sum(s => s.total);

                // The ToList calls inside this expression run each query at once, so the nested
                // lambdas read the current item. Conditions are sorted by due days, with a missing
                // value counted as -1 so it sorts first, then by description; days 30, null and 0
                // come out as null, 0, 30. Price tables are taken from the condition's rows for
                // any product, so a table with no row for this product gets an empty item list. A
                // row whose idTabelaDePreco is null makes the cast to long throw
                // InvalidOperationException. Missing prices become -1 and a missing item id
                // becomes 0.
                item.listCondicaoPagamento = listCondicoesPagamento.Select(s1 => new CondicaoDePagamento
                {
                    idCondicaoPagamento = (long)s1.idCondicaoDePagamento,
                    descricao = s1.descricaoCondicaoDePagamento,
                    diasDeVencimento = s1.diasDeVencimento ?? -1,
                    listTabelaPreco = resultado.Where(s2 => s2.idCondicaoDePagamento == s1.idCondicaoDePagamento).GroupBy(s2 => s2.idTabelaDePreco)
                                               .Select(s2 => s2.FirstOrDefault())
                                               .Select(s3 => new TabelaDePreco
                                               {
                                                   IDTabelaDePreco = (long)s3.idTabelaDePreco,
                                                   Descricao = s3.descricaoItemTabelaPreco,
                                                   listItemTabelaPreco = resultado.Where(s4 => s4.idCondicaoDePagamento == s3.idCondicaoDePagamento
                                                                              && s4.idTabelaDePreco == s3.idTabelaDePreco
                                                                              && s4.idProduto == item.idProduto)
                                                                          .Select(s5 => new ItemTabelaPreco
                                                                          {
                                                                              IDTabelaDePreco = (long)s5.idTabelaDePreco,
                                                                              IDItemTabelaDePreco = s5.idItemTabelaDePreco ?? 0,
                                                                              descricao = s5.descricaoItemTabelaPreco,
                                                                              preco = s5.valorItemTabelaPreco ?? -1,
                                                                              precoMaximo = s5.precoMaximoTabelaDePreco ?? -1,
                                                                              precoMinimo = s5.precoMinimoTabelaDePreco ?? -1,
                                                                              descontoMaximo = s5.descontoMaximoTabelaDePreco,
                                                                              idCondicaoDePagamento = s5.idCondicaoDePagamento ?? -1,
                                                                              descricaoCondicaoDePagamento = s5.descricaoCondicaoDePagamento,
                                                                              financiamentoObrigatorioCondicaoDePagamento = s5.financiamentoObrigatorioCondicaoDePagamento,
                                                                              quantidadeEstoque = s5.quantidadeEstoque,
                                                                              quantidadeItens = (decimal)resultado.Where(sq => sq.idProduto == item.idProduto
                                                                                               && sq.idCondicaoDePagamento == (long)s5.idCondicaoDePagamento
                                                                                               && sq.idItemTabelaDePreco == s5.idItemTabelaDePreco 
                                                                                               && sq.idPedidoMultiSelecao != 0
                                                                                               && sq.idPedidoMultiSelecao == idPedidoMultiSelecao).Count()
                                                                          }).ToList()
                                               }).ToList()
                }).OrderBy(s => s.diasDeVencimento).ThenBy(s => s.descricao).ToList();
            }
        }

        /// <summary>
        /// Builds the same tree as listProdutoCondicaoDePagamentoItemTabelaPreco, with the same
        /// grouping, totals and sorting. The one difference is that each price item gets its own
        /// diasDeVencimento, set to -1 when missing, and quantidadeItens is not set here.
        /// </summary>
        public void listProdutoCondicaoDePagamentoItemTabelaPreco2(List<ItemPedidoMultiSelecao> resultado, long idPedidoMultiSelecao)
        {
            // Produtos
            List<ItemPedidoMultiSelecao> resultadoProduto = resultado.GroupBy(s => new { s.idProduto }).Select(s => s.FirstOrDefault()).ToList();

            // Condições De Pagamento
            List<ItemPedidoMultiSelecao> listCondicoesPagamento = resultado.GroupBy(s => s.idCondicaoDePagamento).Select(s => s.FirstOrDefault()).Where(s => s.idCondicaoDePagamento != null).ToList();

            // As in the first method, each product's first row receives the sum of its product's
            // totals, its own original total included.
            foreach (var item in resultadoProduto)
            {
                // Total
                item.total = resultado.Where(s2 => s2.idProduto == item.idProduto).Sum(s => s.total);

                // The cast of the condition id cannot fail, because conditions with a null id were
                // filtered out above. The cast of the price-table id still throws for rows with a
                // null idTabelaDePreco. Conditions are sorted by due days, then by description. A
                // condition that has rows only for other products still appears here, with tables
                // whose item lists are empty.
                item.listCondicaoPagamento = listCondicoesPagamento.Select(s1 => new CondicaoDePagamento
                {
                    idCondicaoPagamento = (long)s1.idCondicaoDePagamento,
                    descricao = s1.descricaoCondicaoDePagamento,
                    diasDeVencimento = s1.diasDeVencimento ?? -1,
                    listTabelaPreco = resultado.Where(s2 => s2.idCondicaoDePagamento == s1.idCondicaoDePagamento).GroupBy(s2 => s2.idTabelaDePreco)
                                               .Select(s2 => s2.FirstOrDefault())
                                               .Select(s3 => new TabelaDePreco
                                               {
                                                   IDTabelaDePreco = (long)s3.idTabelaDePreco,
                                                   Descricao = s3.descricaoItemTabelaPreco,
                                                   listItemTabelaPreco = resultado.Where(s4 => s4.idCondicaoDePagamento == s3.idCondicaoDePagamento
                                                                              && s4.idTabelaDePreco == s3.idTabelaDePreco
                                                                              && s4.idProduto == item.idProduto)
                                                                          .Select(s5 => new ItemTabelaPreco
                                                                          {
                                                                              IDTabelaDePreco = (long)s5.idTabelaDePreco,
                                                                              IDItemTabelaDePreco = s5.idItemTabelaDePreco ?? 0,
                                                                              descricao = s5.descricaoItemTabelaPreco,
                                                                              preco = s5.valorItemTabelaPreco ?? -1,
                                                                              precoMaximo = s5.precoMaximoTabelaDePreco ?? -1,
                                                                              precoMinimo = s5.precoMinimoTabelaDePreco ?? -1,
                                                                              descontoMaximo = s5.descontoMaximoTabelaDePreco,
                                                                              idCondicaoDePagamento = s5.idCondicaoDePagamento ?? -1,
                                                                              descricaoCondicaoDePagamento = s5.descricaoCondicaoDePagamento,
                                                                              financiamentoObrigatorioCondicaoDePagamento = s5.financiamentoObrigatorioCondicaoDePagamento,
                                                                              quantidadeEstoque = s5.quantidadeEstoque,
                                                                              diasDeVencimento = s5.diasDeVencimento ?? -1
                                                                          }).ToList()
                                               }).ToList()
                }).OrderBy(s => s.diasDeVencimento).ThenBy(s => s.descricao).ToList();
            }
        }
    }
}
