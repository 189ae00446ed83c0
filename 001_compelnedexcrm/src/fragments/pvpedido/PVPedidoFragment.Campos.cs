using System.Collections.Generic;

using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;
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
    }
}
