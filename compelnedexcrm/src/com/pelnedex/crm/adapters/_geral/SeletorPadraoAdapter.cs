using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters._geral
{
    public class SeletorPadraoAdapter : ArrayAdapter<EntidadeGenerica>
    {
        private Activity context;
        public List<EntidadeGenerica> items { get; set; }

        public SeletorPadraoAdapter(Activity context, List<EntidadeGenerica> list) : base(context, Resource.Layout.layout_item_spinner_adpt_padrao, list)
        {
            this.context = context;
            this.items = list;
        }

        public override void AddAll(ICollection collection)
        {
            base.AddAll(collection);
            this.items.AddRange(collection.Cast<EntidadeGenerica>());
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
            EntidadeGenerica item = items[position];

            View view = convertView;
            if (view == null)
            {
                view = context.LayoutInflater.Inflate(Resource.Layout.layout_item_spinner_adpt_padrao, null);
            }

            TextView ovTXT_Valor = view.FindViewById<TextView>(Resource.Id.layout_item_spinner_adpt_padrao_ovTXT_Valor);
            ovTXT_Valor.Text = item.ValorString;

            return view;
        }


    }
}
