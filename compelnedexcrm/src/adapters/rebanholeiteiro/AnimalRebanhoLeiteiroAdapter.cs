using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.domain.rebanholeiteiro;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.rebanholeiteiro
{
    public class AnimalRebanhoLeiteiroAdapter : BaseAdapter<AnimalRebanhoLeiteiro>
    {

        Activity context;

        private List<AnimalRebanhoLeiteiro> items { get; set; }
        public AnimalRebanhoLeiteiroAdapter(Activity context, List<AnimalRebanhoLeiteiro> list)
        {
            this.context = context;
            this.items = list;
        }
        public override AnimalRebanhoLeiteiro this[int position]
        {
            get
            {
                return this.items[position];
            }
        }

        public override int Count
        {
            get
            {
                return this.items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            AnimalRebanhoLeiteiro item = this[position];

            convertView = convertView ?? this.context.LayoutInflater.Inflate(Resource.Layout.rebanholeiteiro_animais_listitem, null);
            TextView tv_CodigoAnimal = convertView.FindViewById<TextView>(Resource.Id.NVC_Codigo);
            TextView tv_DescricaoAnimal = convertView.FindViewById<TextView>(Resource.Id.NVC_Descricao);
            TextView tv_DataNascimento = convertView.FindViewById<TextView>(Resource.Id.NVC_DataNascimento);

            tv_CodigoAnimal.Text = item.Codigo.ToString();
            tv_DescricaoAnimal.Text = item.Descricao;
            tv_DataNascimento.Text = item.DataNascimento?.ToShortDateString();
            tv_DataNascimento.Visibility = (item.DataNascimento == null) ? ViewStates.Gone : ViewStates.Visible;
            

            return convertView;
        }
    }
}
