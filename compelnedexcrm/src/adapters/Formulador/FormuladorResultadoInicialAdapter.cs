using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using System.Linq;
using Android.App;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.activities.formulador;
using com.pelnedex.crm.utils;
using CRM.DAO;
using System.Globalization;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.Formulador
{
    public class FormuladorResultadoInicialAdapter : BaseAdapter<FormuladorSolver>, AdapterView.IOnItemClickListener
    {

        /* Atributos de Classe */
        Activity context;
        List<FormuladorSolver> items { get; set; }
        NumberFormatInfo configuracoesMonetariasComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.LocalCulture), TipoMonetario.Moeda);


        /* Construtor  */
        public FormuladorResultadoInicialAdapter(Activity context, List<FormuladorSolver> list) : base()
        {
            this.context = context;
            this.items = list;
        }

        /* Métodos e Funções */
        public override FormuladorSolver this[int position]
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
            FormuladorSolver item = this[position];
            View view = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.adapter_formulador_resultado, null);
            view.FindViewById<LinearLayout>(Resource.Id.ADAPTER_FORMULADOR_RESULTADO).SetBackgroundColor(DroidUtils.GetBackGroundColor(Start.currentActivity.PackageName, context));

            view.FindViewById<TextView>(Resource.Id.ADAPTER_TXT_FORMULADOS_FILIAL).Text = item.Filial.Descricao;
            view.FindViewById<TextView>(Resource.Id.formulador_resultado_adapter_filial_frete).Text = string.Format(configuracoesMonetariasComPrefixo, "{0:C}", item.Formulas.ElementAt(0).FreteDescontado) + "/TON";

            view.FindViewById<TextView>(Resource.Id.formulador_resultado_adapter_filial_custo).Text = string.Format(configuracoesMonetariasComPrefixo, "{0:C}", item.Formulas.ElementAt(0).ValorTotal) + "/TON";

            return view;
        }

        public void OnItemClick(AdapterView parent, View view, int position, long id)
        {
            FormuladorSolver item = items[position];


            Intent intent = new Intent(context, typeof(FormuladorResultadoDetalhadoActivity));
            intent.PutExtra("IndexFilial", item.Index);
            intent.PutExtra("IndexFormula", item.Formulas.ElementAt(0).Index);
            DroidUtils.AbreActivity(intent);
        }
    }
}
