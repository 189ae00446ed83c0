using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.App;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;

namespace com.pelnedex.crm.adapters.Formulador
{
    public class FormuladorMateriaPrimaSeletorAdapter : BaseAdapter<MateriaPrima>
    {
        Activity context;
        public List<MateriaPrima> items { get; set; }

        public FormuladorMateriaPrimaSeletorAdapter(Activity context, List<MateriaPrima> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override MateriaPrima this[int position]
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
            MateriaPrima item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_seletor_materiaprima, null);

            view.FindViewById<TextView>(Resource.Id.MATERIAPRIMA_NOME).Text = item.Descricao;

            view.FindViewById<TextView>(Resource.Id.MATERIAPRIMA_CODIGO).Text = Start.currentActivity.GetString(Resource.String.formulador_mp_prefixo_codigo).ToUpper() + ": " + item.Codigo;
            view.FindViewById<TextView>(Resource.Id.MATERIAPRIMA_GRUPO).Visibility = ViewStates.Gone;

            view.FindViewById<CheckBox>(Resource.Id.MATERIAPRIMA_CHECKED).Checked = item.Checked;
            return view;
        }
    }
}
