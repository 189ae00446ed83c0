/*
 * Fills each row of a harvest list from a Colheita with its crop season, property, area and
 * production, plus labels whose unit names come from the item. The adapter keeps its own items
 * list and answers Count and GetView from it, so the rows shown follow that list. AddAll hands the
 * new elements to the base adapter and then appends them to items. When Android passes in a row
 * view for reuse, every varying text is assigned again on each call.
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
using System.Text;

namespace com.pelnedex.crm.adapters.colheita
{
    class ColheitaAdapter : ArrayAdapter<Colheita>
    {
        Activity context;
        List<Colheita> items { get; set; }
        public ColheitaAdapter(Activity context, List<Colheita> list) : base(context, Android.Resource.Layout.SimpleListItem1,list)
        {
            this.context = context;
            items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Colheita>());
        }

        /// <summary>
        /// Count reads items, the list object the caller passed to the constructor, and not the
        /// base adapter's count.
        /// </summary>
        public override int Count => items.Count;

        /// <summary>
        /// Ids are positions, so they change when a row is inserted or removed before an item.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Android.Views.View GetView(int position, Android.Views.View convertView, ViewGroup parent)
        {
            var item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_list_colheita, null);
            TextView txtSafra = convertView.FindViewById<TextView>(Resource.Id.txt_safra);
            TextView txtArea = convertView.FindViewById<TextView>(Resource.Id.txt_area);
            TextView txtNumeroTotalPlantasxLinha = convertView.FindViewById<TextView>(Resource.Id.txt_ntpl);
            TextView txtPropriedade = convertView.FindViewById<TextView>(Resource.Id.txt_propriedade);
            TextView lbl_Producao = convertView.FindViewById<TextView>(Resource.Id.lbl_producao);
            TextView txtProducao = convertView.FindViewById<TextView>(Resource.Id.txt_producao);
            TextView txtArea1 = convertView.FindViewById<TextView>(Resource.Id.txt_area1);
            TextView txtProducao1 = convertView.FindViewById<TextView>(Resource.Id.txt_producao1);


            txtSafra.Text = item.safra_descricao;
            // A null area leaves the field empty. Otherwise the value is cast to decimal and
            // formatted by ToNumero. Production below follows the same rule.
            txtArea.Text = item.area != null ? ((decimal)item.area).ToNumero() : null;
            txtPropriedade.Text = item.propriedade_descricao;
            txtProducao.Text = item.producao != null ? ((decimal)item.producao).ToNumero() : null;
            // Stripping every ": " before appending one keeps exactly one separator on a reused
            // row. "Yield" becomes "Yield: ", and "Yield: " on reuse goes back to "Yield: " rather
            // than "Yield: : ".
            lbl_Producao.Text = lbl_Producao.Text.Replace(": ","") + ": ";
            // The resource text contains the token MEDIDA_AREA, which is replaced by the item's
            // area unit name. It is read through Start.currentActivity, not the adapter's context.
            txtArea1.Text = Start.currentActivity.GetString(Resource.String.medida_area_).Replace("MEDIDA_AREA", item.unidademedidaarea_descricao) + ": ";
            txtProducao1.Text = Start.currentActivity.GetString(Resource.String.medida_produtividade_).Replace("MEDIDA_PRODUTIVIDADE", item.unidademedidaprod_descricao) + ": ";

            return convertView;
        }
    }
}
