using Android.App;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.contato;
using Java.Lang;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.parceiro
{
    public class ContatoAdapter : BaseAdapter<Contato>
    {
        private Activity context;

        public override Contato this[int position]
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

        public List<Contato> items { get; set; }

        public ContatoAdapter(Activity context, List<Contato> list)
        {
            this.context = context;
            items = list;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Contato item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.fragment_parceiro_contatos_listcustom, null);
            }
            view.FindViewById<TextView>(Resource.Id.txtnome).Text = item.nome;
            view.FindViewById<TextView>(Resource.Id.txtgrauinfluencia).Text = item.grauinfluencia_descricao;
            return view;
        }
    }
}
