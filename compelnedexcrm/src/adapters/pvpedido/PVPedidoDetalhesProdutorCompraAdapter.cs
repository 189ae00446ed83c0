/*
 * Fills list rows from a list of purchase-summary containers, each row showing the date and the
 * value of the first, last, second-to-last and largest purchase under its own caption. The
 * constructor keeps the caller's list in items and reads the currency symbol once from the static
 * PVPedidoController.pvPedido. Count, AddAll and GetView all work from items, so the adapter's row
 * count and row contents come from that list rather than from the base adapter's storage. GetView
 * reuses a recycled row when given one and rewrites every caption and value on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using Trdz = CRM.Entidades;
using com.pelnedex.crm.activities.pvpedido;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorCompraAdapter : ArrayAdapter<ContainerPVPedidoDetalheProdutorCompras>
    {
        Activity context;
        private List<ContainerPVPedidoDetalheProdutorCompras> items { get; set; }

        /// <summary>
        /// Currency symbol written before every value; it is read once at construction, so a later
        /// change to the order's currency does not reach this adapter.
        /// </summary>
        private string prefixo;

        /// <summary>
        /// The base gets the built-in single-text layout, which GetView never uses. A null pvPedido
        /// or PVMoedaEntidade throws here.
        /// </summary>
        public PVPedidoDetalhesProdutorCompraAdapter(Activity context, List<ContainerPVPedidoDetalheProdutorCompras> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
            prefixo = PVPedidoController.pvPedido.PVMoedaEntidade.Simbolo;
        }

        /// <summary>
        /// Count reads items, so new rows must reach it as well as the base; each element is cast,
        /// so any other type throws InvalidCastException.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ContainerPVPedidoDetalheProdutorCompras>());
        }

        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// Ids are positions and shift when earlier rows change.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var obj = items[position];
            var view = convertView;

            // LineSpaceCompra is inflated only when no recycled row is offered.
            view = view ?? context.LayoutInflater.Inflate(Resource.Layout.LineSpaceCompra, null);

            var viewdatapriemiraCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_data_primeira_Compra);
            var datapriemiraCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_data_primeira_Compra);
            var viewdataultimaCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_data_ultima_Compra);
            var dataeultimaCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_data_ultima_Compra);
            var viewdataPenultimaCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_data_penultima_Compra);
            var dataPenultimaCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_data_penultima_Compra);
            var viewdataMaiorCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_data_maior_Compra);
            var dataMaiorCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_data_maior_Compra);
            var viewvalorDaprimeiraCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_valor_primeira_Compra);
            var valorDaprimeiraCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_valor_primeira_Compra);
            var viewvalordaUltimaCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_valor_ultima_Compra);
            var valordaUltimaCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_valor_ultima_Compra);
            var viewvalordaPenultimacompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_valor_penultima_Compra);
            var valordaPenultimacompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_valor_penultima_Compra);
            var viewvalordaMaiorCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_valor_maior_Compra);
            var valordaMaiorCompra = view.FindViewById<TextView>(Resource.Id.line_space_compra_txt_valor_maior_Compra);

            // Every field is reassigned, null ones included, so a recycled row keeps nothing from
            // its previous item; a null date gives null text through ?. and the field shows empty.
            viewdatapriemiraCompra.Text = TZ.TXT_PRIMEIRACOMPRA() + ": ";
            datapriemiraCompra.Text = obj.DataPrimeiraCompra?.ToShortDateString();
            viewdataultimaCompra.Text = TZ.TXT_ULTIMACOMPRA() + ": ";
            dataeultimaCompra.Text = obj.DataUltimaCompra?.ToShortDateString();
            viewdataPenultimaCompra.Text = TZ.TXT_PVPEDIDO_PENULTIMACOMPRA() + ": ";
            dataPenultimaCompra.Text = obj.DataPenultimaCompra?.ToShortDateString();
            viewdataMaiorCompra.Text = TZ.TXT_MAIOR_COMPRA() + ": ";
            dataMaiorCompra.Text = obj.DataMaiorCompra?.ToShortDateString();
            // This caption joins two TZ results with a space.
            viewvalorDaprimeiraCompra.Text = TZ.TXT_PROPOSTADECREDITO_VALORPRIMEIRACOMPRA() + " " + TZ.TXT_COMPRA() + ": ";
            // Values read symbol, space, then the ToNumero result, or "0" when null: with symbol
            // "$", a missing first-purchase value shows "$ 0".
            valorDaprimeiraCompra.Text = prefixo+" " + (obj.ValorPrimeiraCompra != null ? obj.ValorPrimeiraCompra.ToNumero(null,false,false) : "0");
            viewvalordaUltimaCompra.Text = TZ.TXT_PVPEDIDO_VALORULTIMACOMPRA() + ": ";
            valordaUltimaCompra.Text = prefixo+" " + (obj.ValorUltimaCompra != null ? obj.ValorUltimaCompra.ToNumero(null,false,false) : "0");
            viewvalordaPenultimacompra.Text = TZ.TXT_PVPEDIDO_VALORPENULTIMACOMPRA() + ": ";
            valordaPenultimacompra.Text = prefixo+" "+(obj.ValorPenultimaCompra != null ? obj.ValorPenultimaCompra.ToNumero(null,false,false) : "0");
            viewvalordaMaiorCompra.Text = TZ.TXT_PVPEDIDO_VALORMAIORCOMPRA() + ": ";
            valordaMaiorCompra.Text = prefixo+" "+(obj.ValorMaiorCompra != null ? obj.ValorMaiorCompra.ToNumero(null,false,false) : "0");
            
            return view;
        }
    }
}
