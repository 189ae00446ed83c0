/*
 * Fills a list with one row per product-class margin container, showing the class description, its
 * total value and its margin percentage, each beside a label. Rows come only from the caller's
 * list held in itens, since the base adapter starts with no items. AddAll appends to the base
 * adapter and to itens together. A row is inflated once, and its views are cached in a ViewHolder
 * kept in the row's Tag. Every GetView call then rewrites all six texts from the item at that
 * position.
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
    /// <summary>
    /// Shows, for each product class, its description, total value and margin percentage.
    /// </summary>
    public class ConsultaPVPedidoMargemClasseDeProdutoAdapter : ArrayAdapter<ContainerCalculaMargemClasse>
    {
        Context context;
        private List<ContainerCalculaMargemClasse> itens { get; set; }
        /// <summary>
        /// The number of decimal places for the margin percentage is read once, when the adapter is
        /// built.
        /// </summary>
        int casasDecimais = new PVPedidoBO().GetQuantidadeCasasDecimaisPercentual();


        /// <summary>
        /// The caller's list object is kept as it is, not copied, so changes the caller makes to it
        /// show up the next time rows are drawn.
        /// </summary>
        public ConsultaPVPedidoMargemClasseDeProdutoAdapter(Context context, List<ContainerCalculaMargemClasse> list) 
            : base(context, Android.Resource.Layout.SimpleListItem1)
        {
            this.context = context;
            this.itens = list;
        }
        /// <summary>
        /// Each added element must be a ContainerCalculaMargemClasse, or the cast throws
        /// InvalidCastException when AddRange enumerates it.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Keeps the local list, the only source of rows, in step with what was added.
            itens.AddRange(collection.Cast<ContainerCalculaMargemClasse>());
        }

        /// <summary>
        /// This override makes the row count follow itens and not the base adapter. For example, a
        /// constructor list of 3 containers gives 3 rows, though the base holds none.
        /// </summary>
        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            // The id is just the position, so the third row has id 2.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;

            if (convertView == null)
            {
                viewHolder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ListViewPVPedidoMargemClasseDeProdutoAdapter, null);

                viewHolder.PVPedido_ovTXT_ClasseDeProduto = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ClasseDeProduto);
                viewHolder.PVPedido_ovTXT_ValorClasseDeProduto = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorClasseDeProduto);
                viewHolder.PVPedido_ovTXT_ValorTotalClasse = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorTotalClasse);
                viewHolder.PVPedido_ovTXT_ValorValorTotalClasse = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorValorTotalClasse);
                viewHolder.PVPedido_ovTXT_PercentualMargemClasse = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_PercentualMargemClasse);
                viewHolder.PVPedido_ovTXT_ValorPercentualMargemClasse = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorPercentualMargemClasse);

                // Storing the holder in Tag lets a recycled row skip the six FindViewById lookups.
                convertView.Tag = viewHolder;

            }
            else
            {
                // A recycled view must come from this adapter, with a ViewHolder in its Tag, or
                // this cast throws.
                viewHolder = (ViewHolder)convertView.Tag;
            }
            // Labels are set on every call, so a recycled row never keeps stale text.
            viewHolder.PVPedido_ovTXT_PercentualMargemClasse.Text = TZ.TXT_PVPEDIDO_MARGEMCLASSE() + ":";
            viewHolder.PVPedido_ovTXT_ValorTotalClasse.Text = TZ.MSG_PVPEDIDO_VALORTOTALDACLASSE() + ":";
            viewHolder.PVPedido_ovTXT_ClasseDeProduto.Text = TZ.TXT_PVPEDIDO_CLASSEDOPRODUTO() + ":";
            viewHolder.PVPedido_ovTXT_ValorClasseDeProduto.Text = item.DescricaoClasseDeProduto;
            // Money totals are always shown with 4 decimals; only the margin percentage uses the
            // configured number of places.
            viewHolder.PVPedido_ovTXT_ValorValorTotalClasse.Text = item.ValorTotal.ToNumero(4);
            // With casasDecimais of 2, a margin is shown with two decimal places.
            viewHolder.PVPedido_ovTXT_ValorPercentualMargemClasse.Text = item.ValorMargem.ToNumero(casasDecimais);
            // return my created view
            return convertView;
        }
        /// <summary>
        /// The holder derives from Java.Lang.Object because View.Tag only accepts a Java object.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView PVPedido_ovTXT_ClasseDeProduto;
            internal TextView PVPedido_ovTXT_ValorClasseDeProduto;
            internal TextView PVPedido_ovTXT_ValorTotalClasse;
            internal TextView PVPedido_ovTXT_ValorValorTotalClasse;
            internal TextView PVPedido_ovTXT_PercentualMargemClasse;
            internal TextView PVPedido_ovTXT_ValorPercentualMargemClasse;
        }
    }
}
