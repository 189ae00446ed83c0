/*
 * Shows one row per ContainerPVPedidoDetalheProdutorProducaoEntregue record, with a Cultura text
 * and three yearly values (AnoAtual, SegundoAno, TerceiroAno), each beside a label. The list is
 * handed to the base ArrayAdapter and also kept in items, which Count, GetView and AddAll use.
 * Unlike the other adapters it caches no views, so each bind looks up every view with
 * FindViewById. A separator view is hidden on the last row only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Regras.regras;
using Java.Lang;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoDetalhesProdutorProducaoEntregueAdapter : ArrayAdapter<ContainerPVPedidoDetalheProdutorProducaoEntregue>
    {
        Activity context;
        private List<ContainerPVPedidoDetalheProdutorProducaoEntregue> items { get; set; }

        public PVPedidoDetalhesProdutorProducaoEntregueAdapter(Activity context, List<ContainerPVPedidoDetalheProdutorProducaoEntregue> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }


        /// <summary>
        /// Appends to the base adapter and to items; any element that is not a
        /// ContainerPVPedidoDetalheProdutorProducaoEntregue makes the Cast throw during AddRange.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ContainerPVPedidoDetalheProdutorProducaoEntregue>());
        }

        /// <summary>
        /// The row count follows items, so it matches the last-row check in GetView.
        /// </summary>
        public override int Count => items.Count;

        public override long GetItemId(int position)
        {
            // The id equals the position.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = items[position];

           // Reuses the recycled row if there is one; otherwise it inflates the layout from the
           // Activity's LayoutInflater with no parent.
           convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.PVPedidoDetalheProdutorProducaoEntregueItem, null);

            // Nine FindViewById lookups run on every bind because no holder is stored in Tag.
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovLBL_Cultura = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovLBL_Cultura);
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovTXT_Cultura = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovTXT_Cultura);
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoAtual = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoAtual);
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoAtual = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoAtual);
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoSegundo = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoSegundo);
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoSegundo = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoSegundo);
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoTerceiro = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoTerceiro);
            TextView PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoTerceiro = convertView.FindViewById<TextView>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoTerceiro);


            View PVPedidoDetalheProdutorProducaoEntregue_ovVIEW_Octave9 = convertView.FindViewById<View>(Resource.Id.PVPedidoDetalheProdutorProducaoEntregue_ovVIEW_Octave9);

            PVPedidoDetalheProdutorProducaoEntregue_ovLBL_Cultura.Text = TZ.MENU_CULTURA() + ": ";
            PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoAtual.Text = TZ.TXT_ANO_ATUAL() + ": ";
            PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoSegundo.Text = TZ.TXT_ANO_SEGUNDO() + ": ";
            PVPedidoDetalheProdutorProducaoEntregue_ovLBL_AnoTerceiro.Text = TZ.TXT_ANO_TERCEIRO() + ": ";

            PVPedidoDetalheProdutorProducaoEntregue_ovTXT_Cultura.Text = item.Cultura;
            // The three yearly values are formatted by ToNumero with no argument.
            PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoAtual.Text = item.AnoAtual.ToNumero();
            PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoSegundo.Text = item.SegundoAno.ToNumero();
            PVPedidoDetalheProdutorProducaoEntregue_ovTXT_AnoTerceiro.Text = item.TerceiroAno.ToNumero();

            // Picks out the last row: with 3 items, position 2 gives 3 == 3 and the separator is
            // hidden.
            if (items.Count == (position + 1))
            {
                PVPedidoDetalheProdutorProducaoEntregue_ovVIEW_Octave9.Visibility = ViewStates.Gone;
            }
            else
            {
                // This must be set back to Visible explicitly, since a recycled row may have been
                // the last row and still have its separator hidden.
                PVPedidoDetalheProdutorProducaoEntregue_ovVIEW_Octave9.Visibility = ViewStates.Visible;
            }


            // finally return the view
            return convertView;


        }
    }
}
