using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.App;
using com.pelnedex.crm.domain;
using com.pelnedex.crm.domain.filial;

namespace com.pelnedex.crm.adapters.Formulador
{
    public class FormuladorMateriaPrimaAdapter : BaseAdapter<Filial>
    {
        Activity context;
        public List<Filial> items { get; set; }

        public FormuladorMateriaPrimaAdapter(Activity context, List<Filial> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override Filial this[int position]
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
            Filial item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_seletor_checkbox, null);

            view.FindViewById<TextView>(Resource.Id.CHECKBOX_NOME).Text = item.ToString();

            view.FindViewById<CheckBox>(Resource.Id.CHECKBOX_CHECKED).Checked = item.Checked;
            return view;
        }
    }
}
