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
    public class FormuladorResultadoNutrienteAdapter : BaseAdapter<ResultadoPorNutriente>
    {
        Activity context;
        public List<ResultadoPorNutriente> items { get; set; }

        public FormuladorResultadoNutrienteAdapter(Activity context, List<ResultadoPorNutriente> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override ResultadoPorNutriente this[int position]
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
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_resultado_itens_nutriente, null);

            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_MATERIA_PRIMA_ITENS_TXT_DESCRICAO).Text = item.Nutriente;

            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_MATERIA_PRIMA_ITENS_TXT_QUANTIDADE).Text = item.Requisitado.ToString();
            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_MATERIA_PRIMA_ITENS_TXT_DIFERENCA).Text = item.Diferenca != 0 ? item.Diferenca.ToString("N3") : "";
            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_MATERIA_PRIMA_ITENS_TXT_VALOR).Text = item.Formulado.ToString("N3");

            return view;
        }
    }
}
