using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.talhao;

namespace com.pelnedex.crm.adapters.propriedade
{
    public class TalhaoAdapter : BaseAdapter<Talhao>
    {
        Activity context;

        public List<Talhao> items { get; set; }

        public TalhaoAdapter(Activity context, List<Talhao> list)
        {
            this.context = context;
            items = list;
        } 

        public override Talhao this[int position]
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
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Talhao item = this[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.item_talhao, null);
            }

            TextView txtDescricao = view.FindViewById<TextView>(Resource.Id.txtDescricao);
            TextView txtTipo = view.FindViewById<TextView>(Resource.Id.txtTipo);
            TextView txtArea = view.FindViewById<TextView>(Resource.Id.txtArea);
            txtDescricao.Text = item.descricao;
            txtTipo.Text = item.tipo_descricao;
            txtArea.Text = item.area.ToMetros(false, true) + " " + item.uma_sigla;

            return view;
        }


    }
}
