using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using Android.App;
using com.pelnedex.crm.domain.plantiocolheita;

namespace com.pelnedex.crm.adapters.colheitamultipla
{
    public class ColheitaMultiplaAdapter : BaseAdapter<PlantioColheita>
    {
        Activity context;
        List<PlantioColheita> items { get; set; }
        public ColheitaMultiplaAdapter(Activity context, List<PlantioColheita> list)
        {
            this.context = context;
            items = list;
        }

        public override PlantioColheita this[int position] { get { return items[position]; } }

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

            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ColheitaMultiplaAdapterLayout, null);

            TextView textParceiro = convertView.FindViewById<TextView>(Resource.Id.text_parceiro);
            CheckBox check = convertView.FindViewById<CheckBox>(Resource.Id.check_);

            textParceiro.Text = item.parceiro_nome;
            check.Checked = item.check;

            return convertView;

        }
    }
}
