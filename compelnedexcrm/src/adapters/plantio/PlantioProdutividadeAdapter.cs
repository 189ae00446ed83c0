using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
namespace com.pelnedex.crm.adapters.plantio
{
    class PlantioProdutividadeAdapter : ArrayAdapter<PlantioProdutividade>
    {
        Activity context;

        List<PlantioProdutividade> items { get; set; }

        public PlantioProdutividadeAdapter(Activity context, List<PlantioProdutividade> list)
            : base(context, global::Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            items = list;
        }
         

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<PlantioProdutividade>());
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
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PlantioProdutividade item = items[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.item_produtividade_busca, null);

            //Plantio Item
            TextView txtDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);
            TextView txtPercVolume = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PercVolume);
            TextView txtPrevisaoEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Previsao);

            txtDescricao.Text = item.DescricaoSilo;
            txtPercVolume.Text = item.PercentualVolume.HasValue ? Convert.ToDecimal(item.PercentualVolume).ToString("N2") : "";
            txtPrevisaoEntrega.Text = item.PrevisaoEntrega.HasValue ? Convert.ToDecimal(item.PrevisaoEntrega).ToString("N3") : "";

            return convertView;
        }
    } 
}
