using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.fornecedor;

namespace com.pelnedex.crm.adapters.fornecedor
{
    public class FornecedorAdapter : BaseAdapter<Fornecedor>
    {
        private Activity context;
        private List<Fornecedor> items { get; set; }

        public FornecedorAdapter(Activity context, List<Fornecedor> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Fornecedor this[int position]
        {
            get { return this.items[position]; }
        }

        public override int Count
        {
            get { return this.items.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Fornecedor item = this[position];
            View view = convertView;
            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.fornecedorViewModel, null);

            TextView txtFornecedor = view.FindViewById<TextView>(Resource.Id.ovTxt_FornecedorDescricao);
            CheckBox cbCheck = view.FindViewById<CheckBox>(Resource.Id.ovCB_Check);

            txtFornecedor.Text = item.Descricao;
            cbCheck.Checked = item.check;

            return view;
        }
    }
}
