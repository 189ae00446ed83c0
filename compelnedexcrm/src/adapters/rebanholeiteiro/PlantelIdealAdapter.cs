using System;
using System.Collections.Generic;
using static System.DCExtension;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class PlantelIdealAdapter : BaseAdapter<PlantelIdeal>
    {
        Activity context;
        List<PlantelIdeal> items
        {
            get;
            set;
        }

        public PlantelIdealAdapter(Activity context, List<PlantelIdeal> list)
        {
            this.context = context;
            items = list;
        }

        public override PlantelIdeal this[int position]
        {
            get { return items[position]; }
        }


        public override int Count
        {
            get { return items.Count; }
        }


        public override long GetItemId(int position)
        {
            return position;
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PlantelIdeal item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.lsv_rebanho_leiteiro_plantel_ideal, null);
            var txt_categoria = convertView.FindViewById<TextView>(Resource.Id.txt_categoria);
            var txt_unidadeAnimal = convertView.FindViewById<TextView>(Resource.Id.txt_unidadeAnimal);
            var txt_numero_animais = convertView.FindViewById<TextView>(Resource.Id.txt_numero_animais);

            var txt_numero_animaisideal = convertView.FindViewById<TextView>(Resource.Id.txt_numero_animaisideal);
            var txt_numero_animaisdiferenca = convertView.FindViewById<TextView>(Resource.Id.txt_numero_animaisdiferenca);
            var txt_percentualatual = convertView.FindViewById<TextView>(Resource.Id.txt_percentualatual);
            var txt_percentualideal = convertView.FindViewById<TextView>(Resource.Id.txt_percentualideal);
            var txt_percentualdiferenca = convertView.FindViewById<TextView>(Resource.Id.txt_percentualdiferenca);

            txt_categoria.Text = item.Descricao_CategoriaAnimal;

            txt_unidadeAnimal.Text = item.UnidadeAnimal?.ToNumero(2) ?? "-";
            txt_numero_animais.Text = item.NumeroAnimais?.ToNumero() ?? "-";
            txt_numero_animaisideal.Text = item.NumeroAnimaisIdeal?.ToNumero() ?? "-";
            txt_numero_animaisdiferenca.Text = item.NumeroAnimaisDiferenca?.ToNumero() ?? "-";
            txt_percentualatual.Text = item.PercentualAtual?.ToNumero(2) ?? "-";
            txt_percentualideal.Text = item.PercentualIdeal?.ToNumero(2) ?? "-";
            txt_percentualdiferenca.Text = item.PercentualDiferenca?.ToNumero(2) ?? "-";

            convertView.SetBackgroundResource("TOTAL".Equals(item.Descricao_CategoriaAnimal) ? Resource.Color.DEYellowMedium : Resource.Color.DEDarkBrown);
            return convertView;
        }
    }
}
