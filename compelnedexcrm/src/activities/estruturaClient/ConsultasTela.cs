using System.Collections.Generic;

namespace com.pelnedex.crm.activities.estruturaClient
{
    /// <summary>
    /// The limited queries a product picker runs as the user types (at least three letters), for
    /// the screens that look up order types or the products of a price table.
    /// </summary>
    public interface IConsultasTablet
    {
        /// <summary>Order types whose description holds the text.</summary>
        List<object> consultaPedidoTipoPedidoLimitado(string texto);

        /// <summary>Products of the price table whose code or description holds the text.</summary>
        List<pedidoProdutoTabela.obj_produtoTabela_list> consultaPedidoProdutoTabelaLimitado(string texto, string idTabelaPreco);
    }

    /// <summary>A screen that picks order types through the limited query.</summary>
    public interface consulta_telaTipoPedido
    {
        IConsultasTablet consultasTablet { get; }
    }

    /// <summary>A screen that picks the products of a price table through the limited query.</summary>
    public interface consulta_telaProdutoTabela
    {
        IConsultasTablet consultasTablet { get; }
    }
}
