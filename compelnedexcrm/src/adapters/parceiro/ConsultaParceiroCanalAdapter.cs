using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceirocanal;
using Java.Lang;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ConsultaParceiroCanalAdapter : BaseAdapter<ParceiroCanal>
    {
        private Activity context;

        public override ParceiroCanal this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override long GetItemId(int position)
        {
            return items[position].idParceiroCanal;
        }

        public List<ParceiroCanal> items { get; set; }

        public ConsultaParceiroCanalAdapter(Activity context, List<ParceiroCanal> list)
        {
            this.context = context;
            items = list;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ParceiroCanal item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.dialog_parceirocanal_listcustom, null);
            }
            view.FindViewById<TextView>(Resource.Id.txtparceiro).Text = item.nomeCliente;

            return view;
        }
    }
}
