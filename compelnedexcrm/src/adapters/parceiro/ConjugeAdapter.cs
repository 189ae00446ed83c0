using System.Collections.Generic;
using Android.App;
using Android.Views;
using com.pelnedex.crm.domain.conjuge;
using Android.Widget;
using static Android.Widget.GridLayout;

namespace com.pelnedex.crm.adapters.parceiro
{
    class ConjugeAdapter : BaseAdapter<Conjuge>
    {
        private Activity context;

        public List<Conjuge> items { get; set; }

        public ConjugeAdapter(Activity context, List<Conjuge> list)
        {
            this.context = context;
            items = list;
        }

        public override Conjuge this[int position]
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
            Conjuge item = this[position];

            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.list_view_parceiro_conjuge_item, null);

            view.FindViewById<TextView>(Resource.Id.ovTXT_Nome).Text = item.nome;
            view.FindViewById<TextView>(Resource.Id.ovTXT_CPF).Text = item.cpf;
            view.FindViewById<TextView>(Resource.Id.ovTXT_Telefone).Text = item.telefone;

            return view;
        }
    }
}
