using Android.Widget;

namespace com.pelnedex.crm.activities.pvpedido
{
    public partial class PVPedidoItemActivity : CRMActivity
    {
        /// <summary>
        /// Text a value field had when it gained focus; its focus-change handler compares it with
        /// the text on focus-out to tell whether the value was edited.
        /// </summary>
        private string valorAtual = string.Empty;

        /// <summary>
        /// Delivery branch the item had when it was loaded or last priced; on return from the
        /// delivery screen a different branch makes the first price table be picked again.
        /// </summary>
        private long IDFilialEntregaOld;

        /// <summary>
        /// Clears the amounts worked out for the current product (prices, discounts, increase,
        /// commission, totals) on the screen and in the fields behind them, so a new product or
        /// class starts from zero.
        /// </summary>
        private void LimparValoresCampos()
        {
            ValorUnitario = 0;
            ValorUnitarioLiquido = 0;
            ValorUnitarioTabelaPreco = 0;
            PercentualDescontoComercial = 0;
            PercentualAcrescimo = 0;
            ValorDescontoComercial = 0;
            ValorDescontoIncondicional = 0;
            ValorAcrescimo = 0;
            valorTotalItem = 0;

            foreach (EditText campo in new EditText[]
            {
                ovTXT_ValorUnitarioItem, ovTXT_ValorUnitarioLiquidoItem, ovTXT_PrecoTabela, ovTXT_ValorTotalItem,
                ovTXT_AcrescimoPercentual, ovTXT_AcrescimoValor,
                ovTXT_DescontoComercialPercentual, ovTXT_DescontoComercialValor,
                ovTXT_DescontoIncondicionalPercentual, ovTXT_DescontoIncondicionalValor,
                ovTXT_DescontoOfertaPercentual, ovTXT_DescontoOfertaValor,
                ovTXT_ComissaoPercentual, ovTXT_TotalDescontosPrevistos,
                ovTXT_ValorUnitarioItemDescPrevistos, ovTXT_ValorTotalItemDescontosPrevistos
            })
            {
                if (campo != null)
                    campo.Text = string.Empty;
            }
        }

        /// <summary>
        /// Clears the fields that depend on the product pick (its amounts); the picks themselves
        /// (class levels, product, price table) are set or cleared by each caller.
        /// </summary>
        private void LimparCampos()
        {
            LimparValoresCampos();
        }
    }
}
