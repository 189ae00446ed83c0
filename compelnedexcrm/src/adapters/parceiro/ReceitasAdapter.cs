using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Java.Lang;

namespace com.pelnedex.crm.adapters.parceiro
{
    class ReceitasAdapter : BaseAdapter<Receita>
    {
        private Activity context;

        public override Receita this[int position]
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

        public List<Receita> items { get; set; }

        public ReceitasAdapter(Activity context, List<Receita> list)
        {
            this.context = context;
            items = list;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Receita item = this[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.lay_listcustom_parceiroreceita, null);
            }
            view.FindViewById<TextView>(Resource.Id.lay_listcustom_parceiroreceita_receitaareaatuacaonametextview).Text = item.AtividadeEconomicaDescricao;
            view.FindViewById<TextView>(Resource.Id.lay_listcustom_parceiroreceita_nametextview).Text = item.Descricao;
            return view;
        }
    }
}
