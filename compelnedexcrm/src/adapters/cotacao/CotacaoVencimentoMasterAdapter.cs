using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.cotacao;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.adapters.cotacao
{
    public class CotacaoVencimentoMasterAdapter : BaseAdapter<CotacaoVencimento>
    {

        private Activity context;

        public static System.Globalization.NumberFormatInfo configMonetaria = global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(false, global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CotacaoBO.CotacaoSelecionada.Moeda), global::com.pelnedex.crm.arquitetura.cm.geral.TipoMonetario.PADRAO_REAL_FLUTUANTE);

        public CotacaoVencimentoMasterAdapter(Activity context)
        {
            this.context = context;
            configMonetaria = global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias.GetNumberFormatter(false, global::com.pelnedex.crm.arquitetura.cm.geral.DCConfiguracoesMonetarias.GetMoedaRealOuDolar(CotacaoBO.CotacaoSelecionada.Moeda), global::com.pelnedex.crm.arquitetura.cm.geral.TipoMonetario.PADRAO_REAL_FLUTUANTE);
        }
        public override CotacaoVencimento this[int position] { get { return CotacaoBO.DBCotacaoVencimento[position]; } }
        public override int Count { get { return CotacaoBO.DBCotacaoVencimento.Count; } }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            var view = convertView;

            if (view == null) // no view to re-use, create new
                view = context.LayoutInflater.Inflate(Resource.Layout.list_item_cotacao_vencimento, null);

                view.FindViewById<TextView>(Resource.Id.txt_parcela).Text = string.Format("{0}", item.Parcela);

                view.FindViewById<TextView>(Resource.Id.txt_prazo).Text = string.Format("{0} Dias", item.Prazo);

                view.FindViewById<TextView>(Resource.Id.txt_data_vencimento).Text = item.DataVencimento.Value.ToShortDateString();

                view.FindViewById<TextView>(Resource.Id.txt_valor_total_parcela).Text = CotacaoVencimentoMasterActivity.simboloMonetario + " " + String.Format(configMonetaria, "{0:C}", item.ValorTotal);

            return view;

        }
    }
}
