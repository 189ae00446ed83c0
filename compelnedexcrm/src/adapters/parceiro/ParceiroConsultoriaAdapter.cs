using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.parceiro;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ParceiroConsultoriaAdapter : BaseAdapter<Parceiro>
    {
        Activity context;
        private List<Parceiro> items { get; set; }
        public ParceiroConsultoriaAdapter(Activity context, List<Parceiro> list)
        {
            this.context = context;
            this.items = list;
        }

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

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Parceiro parceiro = this[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.listitem_parceiro, null);
            }

            TextView txt_Nome = view.FindViewById<TextView>(Resource.Id.listitemparceiro_tv_nome);
            CheckBox ch_parceiro = view.FindViewById<CheckBox>(Resource.Id.listitemparceiro_ch_parceiro);
            txt_Nome.Text = parceiro.nome;
            ch_parceiro.Checked = parceiro.check;

            return view;
        }
    }
}
