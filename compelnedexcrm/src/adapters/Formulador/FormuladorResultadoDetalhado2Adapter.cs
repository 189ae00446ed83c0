using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.App;
using CRM.Entidades.entidades;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.activities.formulador;
using System.Globalization;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.Formulador
{
    public class FormuladorResultadoDetalhado2Adapter : BaseAdapter<DetalheFormulaPorLinhaProduto>, AdapterView.IOnItemClickListener
    {
        Activity context { get; set; }
        public List<DetalheFormulaPorLinhaProduto> items { get; set; }
        NumberFormatInfo configuracoesMonetariasComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.LocalCulture), TipoMonetario.Moeda);

        public FormuladorResultadoDetalhado2Adapter(Activity context, List<DetalheFormulaPorLinhaProduto> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        public override DetalheFormulaPorLinhaProduto this[int position]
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
            DetalheFormulaPorLinhaProduto item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_resultado_detalhado2, null);


            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_DETALHADO_2_TITULO).Text = item.LinhaProduto;
            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_DETALHADO_2_VALOR).Text = string.Format(configuracoesMonetariasComPrefixo, "{0:C}", item.Valor) ?? "";

            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_DETALHADO_2_PROTEINA).Visibility = ViewStates.Gone;
            view.FindViewById<TextView>(Resource.Id.ADAPTER_RESULTADO_DETALHADO_2_RACAO).Visibility = ViewStates.Gone;

            return view;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            DetalheFormulaPorLinhaProduto item = items[position];


            Intent intent = new Intent(context, typeof(FormuladorResultadoDetalhadoFormulaActivity));
            intent.PutExtra("IndexFilial", item.IndexFilial);
            intent.PutExtra("IndexFormula", item.IndexFormula);
            intent.PutExtra("LinhaProduto", item.LinhaProduto);
            DroidUtils.AbreActivity(intent);
        }
    }
}
