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
    public class FormuladorResultadoMateriaPrimaAdapter : BaseAdapter<ResultadoPorMateriaPrima>
    {
        Activity context;
        public List<ResultadoPorMateriaPrima> items { get; set; }

        public FormuladorResultadoMateriaPrimaAdapter(Activity context, List<ResultadoPorMateriaPrima> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override ResultadoPorMateriaPrima this[int position]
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
            var item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_resultado_itens_MP, null);

            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_MATERIA_PRIMA_ITENS_TXT_DESCRICAO).Text = item.MateriaPrima;

            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_MATERIA_PRIMA_ITENS_TXT_QUANTIDADE).Text = item.Quantidade.ToString("N3");

            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_MATERIA_PRIMA_ITENS_TXT_DIFERENCA).Visibility = ViewStates.Gone;

            return view;
        }
    }
}
