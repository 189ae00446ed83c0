using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    /// <summary>
    /// Partners under agreement per product (CONVENIADAPORPRODUTO).
    /// </summary>
    public class ConveniadaPorProdutoRepository : Repository
    {
        /// <summary>
        /// The agreements in force today, each with its product row (null when the product is not
        /// on the device).
        /// </summary>
        public List<ConveniadasPorProduto> FindAll()
        {
            List<ConveniadasPorProduto> conveniadas = Select<ConveniadasPorProduto>(@"SELECT *
                                                                                      FROM CONVENIADAPORPRODUTO
                                                                                     WHERE (DATAINICIOVIGENCIA IS NULL OR DATE(DATAINICIOVIGENCIA) <= CURRENT_DATE)
                                                                                       AND (DATAFIMVIGENCIA IS NULL OR DATE(DATAFIMVIGENCIA) >= CURRENT_DATE)");
            if (conveniadas == null || conveniadas.Count == 0)
                return conveniadas;

            List<long> idsProduto = conveniadas.Select(c => c.idProduto).Distinct().ToList();
            Dictionary<long, Produto> produtos = Select<Produto>("SELECT * FROM PRODUTO WHERE IDPRODUTO IN (" + string.Join(", ", idsProduto.Select(i => "?")) + ")",
                                                                 idsProduto.Cast<object>().ToArray())
                                                 .GroupBy(p => p.idProduto)
                                                 .ToDictionary(g => g.Key, g => g.First());

            foreach (ConveniadasPorProduto conveniada in conveniadas)
                conveniada.produto = produtos.TryGetValue(conveniada.idProduto, out Produto produto) ? produto : null;

            return conveniadas;
        }
    }
}
