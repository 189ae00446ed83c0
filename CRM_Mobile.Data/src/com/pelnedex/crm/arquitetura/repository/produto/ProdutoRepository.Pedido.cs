using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.produto;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    public partial class ProdutoRepository
    {
        /// <summary>
        /// The order's product search: the user's products with a price in force for the payment
        /// condition whose description or code contains the typed text (any case); an empty text
        /// keeps them all.
        /// </summary>
        public List<Produto> findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamentoPedido(string descricaoProduto, long IDCondicaoDePagamento, DateTime dataInicioAtendimento)
        {
            List<Produto> produtos = findProdutoPorUsuarioComTabelaDePrecoVigenteViaCondicaoDePagamento(IDCondicaoDePagamento, dataInicioAtendimento);
            if (produtos == null || string.IsNullOrWhiteSpace(descricaoProduto))
                return produtos;

            return produtos.Where(p => (p.descricao ?? string.Empty).IndexOf(descricaoProduto, StringComparison.OrdinalIgnoreCase) >= 0
                                    || (p.codigo ?? string.Empty).IndexOf(descricaoProduto, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }
    }
}
