using System;
using System.Collections.Generic;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.campanhatroca;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.atendimento;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca;
using com.pelnedex.crm.arquitetura.repository.pedido;
using com.pelnedex.crm.arquitetura.repository.unidadedemedida;
using com.pelnedex.crm.domain.unidadedemedida;
using static ZXing.QrCode.Internal.Mode;

namespace com.pelnedex.crm.adapters.simulacaotroca
{
    public class VencimentoPedidoSimulacaoTrocaAdapter : BaseAdapter<PedidoVencimento>
    {
        Activity context;
        List<PedidoVencimento> items { get; set; }

        public VencimentoPedidoSimulacaoTrocaAdapter(Activity context, List<PedidoVencimento> list)
        {
            this.context = context;
            this.items = list;
        }

        public override PedidoVencimento this[int position]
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
            var numberFormatConfig = DCConfiguracoesMonetarias.GetNumberFormatter(false, DCConfiguracoesMonetarias.GetMoedaPadrao(default(EnumMoedaPadrao)), default(TipoMonetario), null);
            var configMonetariaComPrefixo = DCConfiguracoesMonetarias.GetNumberFormatter(true, DCConfiguracoesMonetarias.GetMoedaPadrao(default(EnumMoedaPadrao)), default(TipoMonetario), null);

            var prefixoMoeda = configMonetariaComPrefixo.CurrencySymbol;

            var item = this[position];

            if (convertView == null)
                convertView = context.LayoutInflater.Inflate(Resource.Layout.linha_VencimentoPedidoSimulacaoTroca, null);

            TextView ovTXT_Parcela = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parcela);
            TextView ovTXT_Prazo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Prazo);
            TextView ovTXT_DataVencimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataVencimento);
            TextView ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Valor);
            TextView ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);

            ovTXT_Parcela.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.texto_parcela), item.parcela));
            ovTXT_Prazo.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0}</b>: {1}", Application.Context.Resources.GetString(Resource.String.texto_prazo), item.prazo.HasValue ? item.prazo.Value.ToString() : null));
            ovTXT_DataVencimento.TextFormatted = Android.Text.Html.FromHtml(string.Format("<font color='#7a716e'>{0}:</font> {1}", Application.Context.Resources.GetString(Resource.String.texto_datavencimento), item.dataVencimento.HasValue ? item.dataVencimento.Value.ToShortDateString() : null));

            ovTXT_Valor.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", Application.Context.Resources.GetString(Resource.String.lbl_valor).Split('(')[0], prefixoMoeda.Trim(), string.Format(numberFormatConfig, "{0:C}", item.valor)));
            ovTXT_ValorTotal.TextFormatted = Android.Text.Html.FromHtml(string.Format("<b>{0} ({1})</b>: {2}", Application.Context.Resources.GetString(Resource.String.lbl_valortotal).Split('(')[0], prefixoMoeda.Trim(), string.Format(numberFormatConfig, "{0:C}", item.valorTotal)));

            return convertView;
        }
    }
}
