/*
 * Describes a stateful campaign object that exposes settable list properties next to methods that
 * load rules and add or remove items by IDProduto. Every list entry and ProdutoGatilho are typed
 * as object, so callers cast them to concrete types themselves. Several async lookups share the
 * key pair IDTabelaDePreco and IDCondicaoDePagamento.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM_Mobile.Domain.com.pelnedex.cm.interfaces
{
    public interface ICampanhaBO
    {
        long IDCampanha { get; set; }
        List<object> ListaItensPedidoVendaCampanhaPadrao { get; set; }
        List<object> ListaCampanhaProdutoSuperior { get; set; }
        List<object> ListaCampanhaProdutoSuperiorComplementar { get; set; } // Lista de Produtos Complementares
        List<object> ListaCampanhaProdutoSuperiorQtdMin { get; set; }
        List<object> ListaItensPedidoVendaCampanhaBayer { get; set; }
        object ProdutoGatilho { get; set; }
        List<object> ListaFaixasDesconto { get; set; }
        List<object> ListaProdutos { get; set; }
        List<object> ListaItensPedidoVendaCampanhaCorteva { get; set; }
        List<object> ListaRegrasDesconto { get; set; }

        /// <summary>
        /// Returns a string-keyed dictionary of object values, so each caller must know the keys
        /// and cast the values. DataVencimentoPedido is the only nullable argument.
        /// </summary>
        Task<IDictionary<string, object>> GetMargemECustoAsync(
                long IDProduto,
                long IDProdutoSuperior,
                long IDCondicaoDePagamento,
                long IDTabelaDePreco,
                decimal CustoUnitario,
                DateTime? DataVencimentoPedido,
                decimal ValorUnitario,
                decimal ValorTotal,
                decimal Quantidade
            );

        Task<long> GetCampanhaCondicaoTabelaPrecoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento);

        /// <summary>
        /// Takes both the new quantidade and QuantidadeAnterior, plus an Acao that is 0 when
        /// omitted. It returns no value, only a Task to await.
        /// </summary>
        Task ListaItensCampanhaProdutoSuperior_ComplementarAsync(long IDProdutoSuperior, decimal quantidade, decimal QuantidadeAnterior, long IDCondicaoTabelaPreco, int Acao = 0);

        Task ItensCampanhaProdutoSuperiorQtdMinAsync();

        Task<object> GetCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento);

        Task<List<object>> GetListCampanhaPorTabelaDePrecoECondicaoDePagamentoAsync(long IDTabelaDePreco, long IDCondicaoDePagamento);

        void CarregaRegrasCampanhaBayer(object campanha);

        void AdicionarItemListaItensPedidoVendaCampanhaBayer(object item);
        
        void RemoverItemListaItensPedidoVendaCampanhaBayer(long IDProduto);

        /// <summary>
        /// Unlike the synchronous CarregaRegrasCampanhaBayer, this loader returns a Task, so
        /// callers must await it before relying on its effect.
        /// </summary>
        Task CarregaRegrasCampanhaCorteva(object campanha);

        void AdicionarItemListaItensPedidoVendaCampanhaCorteva(object item);

        void RemoverItemListaItensPedidoVendaCampanhaCorteva(long IDProduto);

    }
}
