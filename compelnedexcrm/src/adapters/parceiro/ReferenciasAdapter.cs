using Android.App;
using Android.Widget;
using Android.Views;
using com.pelnedex.crm.domain.referencia;
using System.Collections.Generic;

namespace com.pelnedex.crm.adapters.parceiro
{
    class ReferenciasAdapter : BaseAdapter<Referencia>
    {
        Activity context;
        public List<Referencia> items { get; set; }

        public ReferenciasAdapter(Activity context, List<Referencia> list)
        {
            this.context = context;
            this.items = list;
        }

        public override Referencia this[int position]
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
            Referencia referencia = this[position];
            View view = convertView;

            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.listitem_referencia, null);
            }

            view.FindViewById<TextView>(Resource.Id.parceiro_referencia_listitem_txtNome).Text = referencia.Nome;
            view.FindViewById<TextView>(Resource.Id.parceiro_referencia_listitem_txtTelefone).Text = referencia.Telefone;
            view.FindViewById<TextView>(Resource.Id.parceiro_referencia_listitem_txtConceito).Text = referencia.Conceito;

            return view;
        }
    }
}
