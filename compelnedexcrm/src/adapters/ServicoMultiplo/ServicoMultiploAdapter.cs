using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.local;

namespace com.pelnedex.crm.adapters.ServicoMultiplo
{
    public class ServicoMultiploAdapter : BaseAdapter<Local>
    {
        Activity context;
        List<Local> items { get; set; }
        public ServicoMultiploAdapter(Activity context, List<Local> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Local this[int position]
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
            Local item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.vwLinhaLocal, null);
            }

            TextView tvLinhaLocal = view.FindViewById<TextView>(Resource.Id.tvLinhaLocal);
            CheckBox cbLinhaLocal = view.FindViewById<CheckBox>(Resource.Id.cbLinhaLocal);

            tvLinhaLocal.Text = item.descLocal;
            cbLinhaLocal.Checked = item.check;

            return view;
        }


    }
}
