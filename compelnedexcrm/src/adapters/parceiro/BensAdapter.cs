using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.bempatrimonial;
using Java.Lang;

namespace com.pelnedex.crm.adapters.parceiro
{
    class BensAdapter : BaseAdapter<BemPatrimonial>
    {
        private Activity context;

        public override BemPatrimonial this[int position]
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

        public List<BemPatrimonial> items { get; set; }

        public BensAdapter(Activity context, List<BemPatrimonial> list)
        {
            this.context = context;
            items = list;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            BemPatrimonial item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.fragment_parceiro_bens_patrimoniais_listcustom, null);
            }
            view.FindViewById<TextView>(Resource.Id.txtdescricao).Text = item.descricao;
            view.FindViewById<TextView>(Resource.Id.txttipo).Text = item.tipo_descricao;
            view.FindViewById<TextView>(Resource.Id.txtsituacao).Text = item.situacao_descricao;
            return view;
        }
    }
}
