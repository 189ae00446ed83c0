using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.controlesanitario;
using Android.Graphics;

namespace com.pelnedex.crm.adapters.controlesanitario
{
    class ItemContSanRebanhoAdapter : BaseAdapter<ItemContSanRebanho>
    {
        private Activity context;
        private List<ItemContSanRebanho> items { get; set; }

        public ItemContSanRebanhoAdapter(Activity context, List<ItemContSanRebanho> list)
        {
            this.context = context;
            this.items = list;
        }

        public override ItemContSanRebanho this[int position]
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
            ItemContSanRebanho item = this[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.itemcontsanrebanho_viewmodel, null);

            TextView txtProduto = convertView.FindViewById<TextView>(Resource.Id.txtProduto);
            txtProduto.Text = item.Descricao_Produto;
 
            return convertView;
        }
    }
}
