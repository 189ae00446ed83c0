/*
 * Binds a list of acquired-input rows to a card layout with four label/value pairs, one card per
 * item. The adapter keeps its own `items` list alongside the base ArrayAdapter's data. Count and
 * GetView read only `items`, so AddAll must update both to keep them in step. Each row hides its
 * footer divider only when it is the last row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorInsumoAdquiridoAdapter : ArrayAdapter<ContainerPVPedidoDetalheProdutorInsumoAdquirido>
    {
        private Activity context;
        List<ContainerPVPedidoDetalheProdutorInsumoAdquirido> items { get; set; }

        public PVPedidoDetalhesProdutorInsumoAdquiridoAdapter(Activity context, List<ContainerPVPedidoDetalheProdutorInsumoAdquirido> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            // Enumerable.Cast throws InvalidCastException if any element is not of the item type,
            // and by then base.AddAll has already run.
            items.AddRange(Enumerable.Cast<ContainerPVPedidoDetalheProdutorInsumoAdquirido>(collection));
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            // The position doubles as the id, so an item's id changes when rows before it are
            // added or removed.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ContainerPVPedidoDetalheProdutorInsumoAdquirido item = items[position];

            // A recycled row view is reused as it is and a new one is inflated only when none is
            // passed in, so every text and visibility below must be set again on each call.
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.layout_cardview_listview_expandable_3_row, null);

            TextView ovTXT_Label1 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Label1);
            TextView ovTXT_Value1 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Value1);
            TextView ovTXT_Label2 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Label2);
            TextView ovTXT_Value2 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Value2);
            TextView ovTXT_Label3 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Label3);
            TextView ovTXT_Value3 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Value3);
            TextView ovTXT_Label4 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Label4);
            TextView ovTXT_Value4 = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Value4);
            View view_footer = convertView.FindViewById<View>(Resource.Id.view_footer);

            ovTXT_Label1.Text = Drarator.Commom.TZ.MENU_CLASSEDEPRODUTO() + ": ";
            ovTXT_Label2.Text = Drarator.Commom.TZ.TXT_ANO_ATUAL() + ": ";
            ovTXT_Label3.Text = Drarator.Commom.TZ.TXT_ANO_SEGUNDO() + ": ";
            ovTXT_Label4.Text = Drarator.Commom.TZ.TXT_ANO_TERCEIRO() + ": ";

            ovTXT_Value1.Text = item.ClasseDeProduto;
            ovTXT_Value2.Text = item.AnoAtual.ToNumero();
            ovTXT_Value3.Text = item.SegundoAno.ToNumero();
            ovTXT_Value4.Text = item.TerceiroAno.ToNumero();

            // With 3 items, position 2 gives 3 == 3 and the divider is hidden, while positions 0
            // and 1 show it. The else branch matters because a recycled view may come from the
            // last row with its footer already gone.
            if (items.Count == (position + 1))
            {
                view_footer.Visibility = ViewStates.Gone;
            }
            else
            {
                view_footer.Visibility = ViewStates.Visible;
            }

            return convertView;
        }
    }
}
