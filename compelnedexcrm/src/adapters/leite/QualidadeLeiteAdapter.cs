using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.leite;

namespace com.pelnedex.crm.adapters.leite
{
    public class QualidadeLeiteAdapter : BaseAdapter<QualidadeLeite>
    {
        Activity context;
        public List<QualidadeLeite> items { get; set; }

        public QualidadeLeiteAdapter(Activity context, List<QualidadeLeite> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override QualidadeLeite this[int position]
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
            var item = this[position];
            var view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.activity_localleitclrt_local_item, null);
            view.FindViewById<TextView>(Resource.Id.ovTxt_DescLocal).Text = item.Nome;
            view.FindViewById<TextView>(Resource.Id.ovTxt_DescCidade).Text = item.Endereco;
            if (item.CCS.HasValue) view.FindViewById<TextView>(Resource.Id.ovTxt_CCS).Text = "CCS: " + item.CCS;
            if (item.CBT.HasValue) view.FindViewById<TextView>(Resource.Id.ovTxt_CBT).Text = "CBT: " + item.CBT;
            return view;
        }
    }
}
