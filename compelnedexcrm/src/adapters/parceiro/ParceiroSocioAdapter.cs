using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceirosocio;
using Java.Lang;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ParceiroSocioAdapter : BaseAdapter<ParceiroSocio>
    {
        private Activity context;

        public override ParceiroSocio this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return items[position].idParceiroSocio;
        }

        public List<ParceiroSocio> items { get; set; }

        public ParceiroSocioAdapter(Activity context, List<ParceiroSocio> list)
        {
            this.context = context;
            items = list;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ParceiroSocio item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lay_listcustom_parceirosocios, null);
            }
            view.FindViewById<TextView>(Resource.Id.lay_listcustom_parceirosocios_nametextview).Text = item.nome;

            return view;
        }
    }
}
