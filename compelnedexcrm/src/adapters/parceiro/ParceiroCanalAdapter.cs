using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceiro;
using Java.Lang;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ParceiroCanalAdapter : BaseAdapter<Parceiro>
    {
        private Activity context;

        public override Parceiro this[int position]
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

        private List<Parceiro> items { get; set; }

        public ParceiroCanalAdapter(Activity context, List<Parceiro> list)
        {
            this.context = context;
            items = list;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Parceiro item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.dialog_parceirocanalclientes_listcustom, null);
            }
            TextView txtNome = view.FindViewById<TextView>(Resource.Id.txtnome);
            CheckBox checkBox_line = view.FindViewById<CheckBox>(Resource.Id.checkBox_line);
            txtNome.Text = item.nome;

            checkBox_line.Checked = item.check;

            return view;
        }
    }
}
