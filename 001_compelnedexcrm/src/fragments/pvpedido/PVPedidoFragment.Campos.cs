using System.Collections.Generic;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.fragments.pvpedido
{
    /// <summary>
    /// The order-header fragment's form helpers and state that its pieces read: the layout and
    /// validation helpers the activities share, the form elements collected from the header table,
    /// and the order being edited (PVPedidoController's).
    /// </summary>
    public partial class PVPedidoFragment
    {
        ElementsLayout el => CRMActivity.el;
        FormValidation fv => CRMActivity.fv;
        List<ItemForm> formElements;
        PVPedido pvPedido => PVPedidoController.pvPedido;

        /// <summary>The billing or delivery site last looked up for the site fields.</summary>
        Local filterLocal;
        /// <summary>Configured labels of the order note and of the invoice's additional information.</summary>
        string NomenclaturaObservacaoDoPedido = "";
        string NomenclaturaInformacoesComplementares = "";

        CustomFormEditText ovTXT_Cambio => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cambio);
        CustomFormEditText ovTXT_Comissao => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Comissao);
        CustomFormEditText ovTXT_PedidoAPrazoValorTotal => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PedidoAPrazoValorTotal);
        CustomFormEditText ovTXT_PedidoAVistaValorTotal => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PedidoAVistaValorTotal);
    }
}
