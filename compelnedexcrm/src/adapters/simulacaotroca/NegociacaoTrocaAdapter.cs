using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.campanhatroca;
using com.pelnedex.crm.arquitetura.repository.simulacaotroca;
namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class NegociacaoTrocaAdapter : BaseAdapter<VencimentoSimulacaoTroca>
    {
        private Activity context;

        private System.Globalization.NumberFormatInfo configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Padrao), TipoMonetario.Comercial);

        private List<VencimentoSimulacaoTroca> items { get; set; }

        public NegociacaoTrocaAdapter(Activity context, List<VencimentoSimulacaoTroca> list)
        {
            this.context = context;
            this.items = list;
        }

        #region implemented abstract members of BaseAdapter

        public override VencimentoSimulacaoTroca this[int position] { get { return items[position]; } }

        public override int Count
        {
            get
            {
                return items.Count;
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = this[position];
            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.adapter_simulacao_troca_negociacao_row, null);

            var campanhaTroca = CampanhaTrocaRepository.Instance.GetPorID(SimulacaoTrocaRepository.Instance.GetPorID(item.IDSimulacaoTroca).IDCampanhaTroca);
            var moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
            switch (campanhaTroca.Moeda)
            {
                case "REAL":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Real);
                    break;
                case "GUARANI":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Guarani);
                    break;
                case "DOLAR":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.Dolar);
                    break;
                case "PESO_ARGENTINO":
                    moeda = DCConfiguracoesMonetarias.GetMoedaPadrao(EnumMoedaPadrao.PesoArgentino);
                    break;
            }

            configMonetariaComPrefixo.CurrencySymbol = moeda.Prefixo;
            configMonetariaComPrefixo.CurrencyDecimalSeparator = moeda.SeparadorDecimal;
            configMonetariaComPrefixo.CurrencyGroupSeparator = moeda.SeparadorMilhar;
            configMonetariaComPrefixo.CurrencyDecimalDigits = campanhaTroca.CasasDecimais;
            configMonetariaComPrefixo.PerMilleSymbol = moeda.ToString();

            convertView.FindViewById<TextView>(Resource.Id.txtVencimentoSimulacaoTroca).Text = item.DataVencimento != null ? item.DataVencimento.Value.ToString("dd/MM/yyyy") : item.Prazo.ToString();
            convertView.FindViewById<TextView>(Resource.Id.txtParcelaVEncimentoSimulacaoTroca).Text = Application.Context.Resources.GetString(Resource.String.Parcela) + " " + item.Parcela.ToString();

            TextView textView = convertView.FindViewById<TextView>(Resource.Id.txtValorSimulacaoTroca);
            TextView textViewConvertido = convertView.FindViewById<TextView>(Resource.Id.txtValorConvertidoSimulacaoTroca);
            TextView textViewRealizado = convertView.FindViewById<TextView>(Resource.Id.txtValorRealizarSimulacaoTroca);
            if (campanhaTroca.TipoCampanhaInsumo == 0)
            {
                textViewConvertido.Visibility = ViewStates.Gone;
            }
            string convertido = (item.ValorPrazo * campanhaTroca.FatorConversao).ToNumero(campanhaTroca.CasasDecimais);
            textViewConvertido.Text = configMonetariaComPrefixo.CurrencySymbol + " " + convertido;

            string valorSemDesconto = (item.ValorPrazoOriginal == 0 ? (item.ValorPrazo * campanhaTroca.FatorConversao) : (item.ValorPrazoOriginal * campanhaTroca.FatorConversao)).ToNumero(campanhaTroca.CasasDecimais);
            textView.Text = configMonetariaComPrefixo.CurrencySymbol + " " + valorSemDesconto;

            return convertView;
        }

        #endregion
    }

}
