using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.App;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.adapters.Formulador
{
    public class FormuladorLinhaProdutoAdapter : BaseAdapter<LinhaProduto>
    {
        Activity context;
        public List<LinhaProduto> items { get; set; }

        public FormuladorLinhaProdutoAdapter(Activity context, List<LinhaProduto> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override LinhaProduto this[int position]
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
            LinhaProduto item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_seletor_radio, null);

            view.FindViewById<TextView>(Resource.Id.RADIO_NOME).Text = item.Descricao;

            view.FindViewById<RadioButton>(Resource.Id.RADIO_CHECKED).Checked = item.Checked;
            return view;
        }
    }
}
