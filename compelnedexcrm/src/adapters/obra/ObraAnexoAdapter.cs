/*
 * Binds each ObraAnexo to a list row for ConsultaObraAnexoActivity. The adapter keeps its own
 * reference to the list given to the constructor. AddAll appends to both the base adapter and that
 * reference, and Count and GetView read only the reference. GetView inflates a row once, stores
 * its TextViews in a ViewHolder on the row's Tag, and refills them on every bind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.obra;
using com.pelnedex.crm.domain.obra;

namespace com.pelnedex.crm.adapters.obra
{
    /// <summary>
    /// Lists a work's attachments by name, with a shortened observation.
    /// </summary>
    public class ObraAnexoAdapter : ArrayAdapter<ObraAnexo>
    {
        /// <summary>
        /// Used only for its LayoutInflater when a new row is inflated.
        /// </summary>
        ConsultaObraAnexoActivity context;
        /// <summary>
        /// Positions from GetView index straight into this list, so its order is the display order.
        /// </summary>
        private List<ObraAnexo> itens { get; set; }

        /// <summary>
        /// Mirrors added items into the private list, which is what Count and GetView read.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Each element must be an ObraAnexo for the Cast to succeed.
            itens.AddRange(collection.Cast<ObraAnexo>());
        }
        public ObraAnexoAdapter(ConsultaObraAnexoActivity context, List<ObraAnexo> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }
        public override int Count
        {
            get { return itens.Count(); }
        }
        public override long GetItemId(int position)
        {
            // The id is just the position, so an item's id changes if items before it are added or
            // removed.
            return position;
        }
        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ValorNome;
            internal TextView ovTXT_Observacao;
            internal TextView ovTXT_ValorObservacao;

        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;
            // A null convertView means there is no recycled row, so one is inflated and its views
            // are cached; otherwise the cached holder is read back from Tag.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapterobraanexo, null);
                viewHolder.ovTXT_ValorNome = convertView.FindViewById<TextView>(Resource.Id.ObraAnexo_ovTXT_ValorNome);
                viewHolder.ovTXT_Observacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Observacao);
                viewHolder.ovTXT_ValorObservacao = convertView.FindViewById<TextView>(Resource.Id.ObraAnexo_ovTXT_ValorObservacao);
                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }
            // The label is reassigned on every bind because recycled rows share one layout.
            viewHolder.ovTXT_Observacao.Text = Application.Context.Resources.GetString(Resource.String.obras_observacao) + ":";
            viewHolder.ovTXT_ValorNome.Text = item.nome;
            // The observation is shortened to 40 characters so each row stays compact.
            viewHolder.ovTXT_ValorObservacao.Text = item.observacao.TruncateDC(40);
            return convertView;

        }
    }
}
