/*
 * Fills a multi-select list with Estagio items, one row per item showing its Descricao and a
 * checkbox. The caller's list is kept and read by position. The checkbox is set from
 * MultiSeletorChecked on every bind, so a changed selection must be written to the item and the
 * list refreshed before it shows.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Microcharts;
using SkiaSharp;

namespace com.pelnedex.crm.adapters.campodemonstrativo
{
    public class CampoDemonstrativoProdutoEstagioMultiAdapter : BaseAdapter<Estagio>
    {

        Activity context;
        List<Estagio> items { get; set; }

        public CampoDemonstrativoProdutoEstagioMultiAdapter(Activity context, List<Estagio> list)
        {

            this.context = context;
            items = list;
        }

        public override Estagio this[int position]
        {
            get
            {
                return items[position];
            }
        }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The position is the id, so an id belongs to a slot, not to a stage, and shifts when
            // items are inserted or removed ahead of it.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var item = this[position];

            View view = convertView;
            // Only a missing row is inflated. Both child views are looked up again on every bind
            // because no holder is kept.
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(global::com.pelnedex.crm.Resource.Layout.campodemonstrativo_estagio_produto_multi_adapter, null);
            }

            TextView txtDescricao = view.FindViewById<TextView>(global::com.pelnedex.crm.Resource.Id.ovTXT_Descricao);

            CheckBox txtCheckBoxChecked = view.FindViewById<CheckBox>(global::com.pelnedex.crm.Resource.Id.ovCK_Descricao);

            txtDescricao.Text = item.Descricao;
            txtCheckBoxChecked.Checked = item.MultiSeletorChecked;

            return view;
        }
    }
}
