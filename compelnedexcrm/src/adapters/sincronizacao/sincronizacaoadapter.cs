using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.item;

namespace com.pelnedex.crm.adapters.sincronizacao
{
    [Obsolete]
    public class SincronizacaoAdapter : BaseAdapter<ItemSinc>
    {
        List<ItemSinc> items;
        Activity context;

        public SincronizacaoAdapter(Activity context, List<ItemSinc> list) : base()
        {
            this.context = context;
            this.items = list ?? new List<ItemSinc>();
        }

        public override ItemSinc this[int position]
        {
            get { return this.items[position]; }
        }

        public override int Count
        {
            get { return this.items?.Count ?? 0; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.sincitemlistview, null);
            convertView.FindViewById<TextView>(Resource.Id.sil_TextViewItem).Text = item.descricao;
            return convertView;
        }
    }
}
