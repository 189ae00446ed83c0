using System;
using com.pelnedex.crm.activities.pvpedido;

namespace com.pelnedex.crm.utils
{
    public static partial class DroidUtils
    {
        /// <summary>
        /// Recalculates the order line the item screen edits (prices, discounts, line total) after
        /// its product or price table changed, from the product's price in the table; an error is
        /// shown as a message.
        /// </summary>
        public static async void CalculaValorTotal(PVPedidoItemActivity tela)
        {
            try
            {
                await tela.CarregaPrecoTabela();
                await tela.CalculaValorUnitarioETotal(AlterouTabelaPreco: true);
            }
            catch (Exception ex)
            {
                MostraMensagem(ex.Message);
            }
        }
    }
}
