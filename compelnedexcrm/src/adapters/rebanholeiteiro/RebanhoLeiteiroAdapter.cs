using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class RebanhoLeiteiroAdapter : BaseAdapter<RebanhoLeiteiro>
    {
        Activity context;
        List<RebanhoLeiteiro> items
        {
            get;
            set;
        }

        public RebanhoLeiteiroAdapter(Activity context, List<RebanhoLeiteiro> list)
        {
            this.context = context;
            items = list;
        }


        public override RebanhoLeiteiro this[int position]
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
            RebanhoLeiteiro item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.lsv_rebanho_leiteiro_rebanho_item, null);

            var txt_raca = convertView.FindViewById<TextView>(Resource.Id.txt_raca);
            var txt_categoria_animal = convertView.FindViewById<TextView>(Resource.Id.txt_categoria_animal);
            var txt_numero_animal = convertView.FindViewById<TextView>(Resource.Id.txt_quantidade);

            txt_raca.Text = item.Descricao_Raca;
            txt_categoria_animal.Text = item.Descricao_CategoriaAnimal;
            txt_numero_animal.Text = item.NumeroAnimais.ToString();


            return convertView;
        }
    }
}
