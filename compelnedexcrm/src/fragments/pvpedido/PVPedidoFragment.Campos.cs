using System.Collections.Generic;

using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.fragments.pvpedido
{
    /// <summary>
    /// The order-header fragment's state that its pieces read: the form elements collected from the
    /// header table and the order being edited (PVPedidoController's).
    /// </summary>
    public partial class PVPedidoFragment
    {
        List<ItemForm> formElements = new List<ItemForm>();
        PVPedido pvPedido => PVPedidoController.pvPedido;
        /// <summary>The order controller the header's storage option works through.</summary>
        PVPedidoController pvPedidoController = new PVPedidoController();

        /// <summary>The billing or delivery site last looked up for the site fields.</summary>
        Local filterLocal;
        /// <summary>Configured labels of the order note and of the invoice's additional information.</summary>
        string NomenclaturaObservacaoDoPedido = "";
        string NomenclaturaInformacoesComplementares = "";
        /// <summary>Configured name of an order, for the header's messages.</summary>
        string nomenclaturaPedido = "";
        /// <summary>The delivery sites of the delivery partner last looked up.</summary>
        List<Local> listLocal;
        /// <summary>The currencies an order may use.</summary>
        List<PVMoeda> pvMoedaEntities;
        /// <summary>The negotiation types the order's lines may take.</summary>
        List<PVTipoDeNegociacao> listPVTipoDeNegociacao;
        /// <summary>The partner the order is delivered to.</summary>
        Parceiro parceiroEntrega;

        CheckBox ovTXT_PedidoCotado => view.FindViewById<CheckBox>(Resource.Id.ovTXT_PedidoCotado);
        TextView ovLBL_PedidoNumero => view.FindViewById<TextView>(Resource.Id.ovLBL_PedidoNumero);
        TextView ovLBL_DataHoraPedido => view.FindViewById<TextView>(Resource.Id.ovLBL_DataHoraPedido);
        TableRow ovTR_CambioEComissao => view.FindViewById<TableRow>(Resource.Id.ovTR_CambioEComissao);
        LinearLayout ovLL_Mensagem_Objetiva => view.FindViewById<LinearLayout>(Resource.Id.ovLL_Mensagem_Objetiva);
        LinearLayout ovLL_Mensagem_Lista => view.FindViewById<LinearLayout>(Resource.Id.ovLL_Mensagem_Lista);
        ImageButton imgbt_objetiva_itens_add_preco => view.FindViewById<ImageButton>(Resource.Id.imgbt_objetiva_itens_add_preco);
        ImageButton imgbt_lista_itens_add_preco => view.FindViewById<ImageButton>(Resource.Id.imgbt_lista_itens_add_preco);

        CustomFormEditText ovTXT_Cambio => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Cambio);
        CustomFormEditText ovTXT_Comissao => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_Comissao);
        CustomFormEditText ovTXT_PedidoAPrazoValorTotal => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PedidoAPrazoValorTotal);
        CustomFormEditText ovTXT_PedidoAVistaValorTotal => view.FindViewById<CustomFormEditText>(Resource.Id.ovTXT_PedidoAVistaValorTotal);
    }
}
