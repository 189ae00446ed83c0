/*
 * Binds a list of ContainerBuscaPVPedidoItemSubstituicao records to rows showing code, partner and
 * movement date for the ConsultaPVPedidoSubstituicaoItensActivity screen. The list passed in is
 * handed to the base ArrayAdapter and also kept in itens. Count, GetView and AddAll all work from
 * itens, so itens decides which rows exist.
 */
using CRM.Entidades.container;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class ConsultaPVPedidoItemSubstituicaoAdapter : Android.Widget.ArrayAdapter<ContainerBuscaPVPedidoItemSubstituicao>
    {
        activities.pvpedido.ConsultaPVPedidoSubstituicaoItensActivity context;
        private List<ContainerBuscaPVPedidoItemSubstituicao> itens { get; set; }

        public ConsultaPVPedidoItemSubstituicaoAdapter(activities.pvpedido.ConsultaPVPedidoSubstituicaoItensActivity context, List<ContainerBuscaPVPedidoItemSubstituicao> list) 
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
        }
        /// <summary>
        /// Adds to the base adapter and then to itens; the Cast throws InvalidCastException during
        /// AddRange if any element is not a ContainerBuscaPVPedidoItemSubstituicao.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerBuscaPVPedidoItemSubstituicao>());
        }

        /// <summary>
        /// Overridden so the row count comes from itens rather than from the base adapter's own
        /// storage.
        /// </summary>
        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            // The id is just the row position, so it changes when rows shift.
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, Android.Views.ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;

            // Rows are inflated once and their three TextViews cached in a ViewHolder held in Tag;
            // recycled rows skip the lookups.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();

                convertView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.ListViewPVPedidoItemSubstituicaoAdapter, null, false);
                viewHolder.ovTXT_Codigo = convertView.FindViewById<Android.Widget.TextView>(Resource.Id.PVPedidoItemSubstituicao_ovTXT_Codigo);
                viewHolder.ovTXT_Parceiro = convertView.FindViewById<Android.Widget.TextView>(Resource.Id.PVPedidoItemSubstituicao_ovTXT_Parceiro);
                viewHolder.ovTXT_DataMovimento = convertView.FindViewById<Android.Widget.TextView>(Resource.Id.PVPedidoItemSubstituicao_ovTXT_DataMovimento);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            // Appending an empty string converts Codigo to text.
            viewHolder.ovTXT_Codigo.Text = item.Codigo + "";
            viewHolder.ovTXT_Parceiro.Text = item.Parceiro;
            // The date is turned into text and then parsed back, so a null DataMovimento becomes
            // an empty string, which is shown as a blank date instead of being parsed.
            viewHolder.ovTXT_DataMovimento.Text = string.IsNullOrEmpty(item.DataMovimento + "") ? "" : Convert.ToDateTime(item.DataMovimento + "").ToShortDateString();

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal Android.Widget.TextView ovTXT_Codigo;
            internal Android.Widget.TextView ovTXT_Parceiro;
            internal Android.Widget.TextView ovTXT_DataMovimento;
        }
    }
}
