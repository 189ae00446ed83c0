using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.regras.pedido
{
    /// <summary>
    /// Product lookups the order screens make.
    /// </summary>
    public static class ProdutoRegras
    {
        /// <summary>
        /// The product of the user's company with this id; null when there is none.
        /// </summary>
        public static Produto GetByID(long idProduto)
        {
            return ProdutoRepository.Instance.GetPorID(idProduto);
        }
    }
}
