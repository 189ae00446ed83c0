using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    /// <summary>
    /// Conditions set by partners under agreement on their products (CONDICIONAISPRODUTO).
    /// </summary>
    public class CondicionaisProdutoRepository : Repository
    {
        /// <summary>
        /// The conditions of one agreement in one multi-selection order.
        /// </summary>
        public List<T> FindAll<T>(long idPedidoMultiSelecao, long idConveniadaPorProduto) where T : new()
        {
            return Select<T>(@"SELECT *
                                 FROM CONDICIONAISPRODUTO
                                WHERE IDPEDIDOMULTISELECAO = ?
                                  AND IDCONVENIADAPORPRODUTO = ?", new object[] { idPedidoMultiSelecao, idConveniadaPorProduto });
        }
    }
}
