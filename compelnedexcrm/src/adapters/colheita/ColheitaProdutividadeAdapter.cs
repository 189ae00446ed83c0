/*
 * Shows each ColheitaProdutividade as a row with its silo description and five figures: volume
 * percentage, area still to harvest, production and productivity to harvest, and productivity
 * already harvested. Like the harvest list adapter, it keeps the list it was given in items and
 * serves Count and GetView from it. AddAll appends to items after the base call. On a reused row
 * view, every text is reset on each call.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.domain.colheita;
using com.pelnedex.crm.utils;
using CRM.Entidades.entidades;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.adapters.colheita
{
    class ColheitaProdutividadeAdapter : ArrayAdapter<ColheitaProdutividade>
    {
        Activity context;
        List<ColheitaProdutividade> items { get; set; }
        public ColheitaProdutividadeAdapter(Activity context, List<ColheitaProdutividade> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<ColheitaProdutividade>());
        }

        /// <summary>
        /// The row count tracks items, which is the same list object the caller passed in, so
        /// outside changes to that list change the count.
        /// </summary>
        public override int Count => items.Count;

        /// <summary>
        /// Ids are plain positions, so they are not stable across insertions or removals.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var item = items[position];

            // Inflating with a null parent is done only when no reusable view is given.
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_colheitaprodutividade, null);
            TextView txtDescricaoSilo = convertView.FindViewById<TextView>(Resource.Id.txtDescricaoSilo);
            TextView txtPercentualVolume = convertView.FindViewById<TextView>(Resource.Id.txtPercentualVolume);
            TextView txtAreaASerColhida = convertView.FindViewById<TextView>(Resource.Id.txtAreaASerColhida);
            TextView txtProducaoAColher = convertView.FindViewById<TextView>(Resource.Id.txtProducaoAColher);
            TextView txtProdutividadeAColher = convertView.FindViewById<TextView>(Resource.Id.txtProdutividadeAColher);
            TextView txtProdutividadeColhida = convertView.FindViewById<TextView>(Resource.Id.txtProdutividadeColhida);

            txtDescricaoSilo.Text = item.DescricaoSilo;
            // Each figure is shown with two decimals and group separators in the current culture,
            // for example 1234.5 as "1,234.50" under en-US. A missing value gives an empty string,
            // so a reused row doesn't keep the previous item's number.
            txtPercentualVolume.Text = (item.PercentualVolume.HasValue ? Convert.ToDecimal(item.PercentualVolume).ToString("N2") : "");
            txtAreaASerColhida.Text = (item.AreaASerColhida.HasValue ? Convert.ToDecimal(item.AreaASerColhida).ToString("N2") : "");
            txtProducaoAColher.Text = (item.ProducaoAColher.HasValue ? Convert.ToDecimal(item.ProducaoAColher).ToString("N2") : "");
            txtProdutividadeAColher.Text = (item.ProdutividadeAColher.HasValue ? Convert.ToDecimal(item.ProdutividadeAColher).ToString("N2") : "");
            txtProdutividadeColhida.Text = (item.ProdutividadeColhida.HasValue ? Convert.ToDecimal(item.ProdutividadeColhida).ToString("N2") : "");

            return convertView;
        }
    }
}
