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
    public class RebanhoLactantesAdapter : BaseAdapter<RebanhoLactantes>
    {
        Activity context;
        List<RebanhoLactantes> items
        {
            get;
            set;
        }

        public RebanhoLactantesAdapter(Activity context, List<RebanhoLactantes> list)
        {
            this.context = context;
            items = list;
        }

        public override RebanhoLactantes this[int position]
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
            RebanhoLactantes item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.lsv_rebanho_leiteiro_rebanhos_lactantes_item, null);
            var txt_data = convertView.FindViewById<TextView>(Resource.Id.txt_data);
            var txt_descricao = convertView.FindViewById<TextView>(Resource.Id.txt_descricao);
            var txt_totallitrosleite = convertView.FindViewById<TextView>(Resource.Id.txt_totallitrosleite);
            var txt_numero_animais = convertView.FindViewById<TextView>(Resource.Id.txt_numero_animais);
            txt_data.Text = item.DataCadastro.ToShortDateString();
            txt_descricao.Text = item.Descricao;
            txt_totallitrosleite.Text = item.LitrosLeiteDia.ToNumero(2);
            txt_numero_animais.Text = item.NumeroAnimais.ToNumero();
            return convertView;
        }
    }
}
