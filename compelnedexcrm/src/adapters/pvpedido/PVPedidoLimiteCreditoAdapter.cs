/*
 * Shows the credit limit usage history, one row per ContainerPVPedidoLimiteDeCreditoHistorico with
 * its Codigo, its DataUtilizacao and its ValorUtilizado. The caller's list is read by position.
 * AddAll extends it alongside the base adapter because Count and GetView read only itens. Rows are
 * recycled through a ViewHolder stored in each view's Tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Support.V7.App;
using Android.Support.V7.App;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Java.Lang;

using Microcharts;
using Microcharts.Droid;


using Android.Graphics;
using Android.Support.V4.Content;
using SkiaSharp;

using Android;
using com.pelnedex.crm.utils;
using Drarator.Commom;
using CRM.Entidades;
using CRM.Entidades.container;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoLimiteCreditoAdapter : ArrayAdapter<ContainerPVPedidoLimiteDeCreditoHistorico>
    {

        /// <summary>
        /// A plain Context is enough here because rows are inflated through LayoutInflater.From.
        /// </summary>
        Context context;
        List<ContainerPVPedidoLimiteDeCreditoHistorico> itens { get; set; }


        public PVPedidoLimiteCreditoAdapter(Context context, List<ContainerPVPedidoLimiteDeCreditoHistorico> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            // Appends to itens as well, since the base adapter's copy is not what Count and
            // GetView read.
            itens.AddRange(collection.Cast<ContainerPVPedidoLimiteDeCreditoHistorico>());
        }

        public override int Count
        {

            get
            {
                return itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The position is the row id, so ids shift when the list changes.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {


            var item = itens[position];
            ViewHolder holder;

            // Inflates and looks up the three text views only for a new row. A recycled row takes
            // them from its holder.
            if (convertView == null)
            {

                holder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(global::com.pelnedex.crm.Resource.Layout.adapter_pvpedido_limite_credito, null, false);

                holder.ovTXT_Pedido = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.ovTXT_Pedido);
                holder.ovTXT_DataUtilizacao = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.ovTXT_DataUtilizacao);
                holder.ovTXT_ValorUtilizado = convertView.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.ovTXT_ValorUtilizado);

                convertView.Tag = holder; //When view is inflated, you place the views in the holder 

            }
            else // View isn't new, already got all views so no need to inflate
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Codigo, DataUtilizacao and ValorUtilizado must all be set, because Value on a null
            // nullable throws InvalidOperationException and the row would fail to bind.
            holder.ovTXT_Pedido.Text = item.Codigo.Value.ToString();
            // The short date follows the current culture, e.g. 3/7/2021 under en-US.
            holder.ovTXT_DataUtilizacao.Text = item.DataUtilizacao.Value.ToShortDateString();
            // N2 gives two decimals with grouping, e.g. 15000 as 15,000.00 under en-US.
            holder.ovTXT_ValorUtilizado.Text = item.ValorUtilizado.Value.ToString("N2");

            return convertView;
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag stores Java objects.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView ovTXT_Pedido;
            public TextView ovTXT_DataUtilizacao;
            public TextView ovTXT_ValorUtilizado;
        }
    }
}
