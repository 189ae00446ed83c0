using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.adapters.parceiro
{
    class ParceiroSeletorAdapter : ArrayAdapter<Parceiro>
    {
        Activity context;
        public List<Parceiro> items { get; set; }

        public ParceiroSeletorAdapter(Activity context, List<Parceiro> list) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            items.AddRange(collection.Cast<Parceiro>());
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
            Parceiro parceiro = items[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.parceiro_seletor_listitem, null);
            }

            CheckBox checkBoxSeletor = view.FindViewById<CheckBox>(Resource.Id.parceiro_seletor_listitem_checkbox);
            checkBoxSeletor.Checked = parceiro.check;
            view.FindViewById<TextView>(Resource.Id.parceiro_seletor_listitem_txtnome).Text = parceiro.nome;

            return view;
        }
    }
}
