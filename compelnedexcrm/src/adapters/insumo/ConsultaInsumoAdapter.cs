using Android.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using com.pelnedex.crm.domain.insumoplanejado;
using System;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.arquitetura.cm.geral;
using CRM_Mobile.Data.com.pelnedex.arquitetura.cm.geral;

namespace com.pelnedex.crm.adapters.insumo
{
    public class ConsultaInsumoAdapter : BaseAdapter<InsumoPlanejado>
    {
        Activity context;
        List<InsumoPlanejado> items { get; set; }
        Boolean exibirUmVenda;

        public ConsultaInsumoAdapter(Activity context, List<InsumoPlanejado> list) : base()
        {
            this.context = context;
            this.items = list;
            this.exibirUmVenda = DataUtils.ExibirUmVenda();
        }

        public override InsumoPlanejado this[int position]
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
            var configMonetariaSemSimboloMonetario = DCConfiguracoesMonetarias.GetNumberFormatter(false);
           string siglaMoeda = DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol.Substring(0, DCConfiguracoesMonetarias.GetNumberFormatter(true).CurrencySymbol.Length - 1);
            
            InsumoPlanejado item = this[position];

            convertView = convertView ?? context.LayoutInflater.Inflate(Resource.Layout.activity_consulta_pedido_pacote_item, null);
            TextView pacote_nome = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Pacote_Nome);
            TextView pacote_quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Pacote_Quantidade);
            TextView pacote_valor = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Pacote_Valor);
            TextView pacote_Total = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Pacote_Valor_Total);
            TextView pacote_temp_valor_total = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Resultado_Temp);
            TextView pacote_temp_valor = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Resultado_Temp_Valor);
            TextView pacote_dataEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTxt_Pacote_DataEntrega);

            pacote_temp_valor_total.Text =  pacote_temp_valor_total.Text.Replace("SIMBOLO_MONETARIO", siglaMoeda);
            pacote_temp_valor.Text = pacote_temp_valor.Text.Replace("SIMBOLO_MONETARIO", siglaMoeda);

            pacote_nome.Text = item.produto_descricao;
            pacote_quantidade.Text = activities.Start.currentActivity.GetString(Resource.String.pedido_activity_pacote_cadastro_quantidade) + ": " + string.Format(DCConfiguracoesMascaraNumerica.GetNumberFormatter(3), "{0:N3}", item.numeroUnidades) + " " + (exibirUmVenda ? item.unidadeDeMedidaVenda : item.unidadeDeMedidaPadrao);
            pacote_valor.Text = (item.valor != null) ? string.Format(configMonetariaSemSimboloMonetario, "{0:C}", item.valor) : null;
            pacote_valor.Visibility = (item.valor != null) ? ViewStates.Visible : ViewStates.Gone;
            pacote_temp_valor_total.Visibility = (item.valor != null) ? ViewStates.Visible : ViewStates.Gone;

            if(item.valor != null)
            {
                item.valor_total = item.planoinsumo_valortotal != null ? item.planoinsumo_valortotal : 0;
            }
            pacote_Total.Text = (item.valor_total != null) ? string.Format(configMonetariaSemSimboloMonetario, "{0:C}", item.valor_total) : null;
            pacote_Total.Visibility = (item.valor_total != null) ? ViewStates.Visible : ViewStates.Gone;
            pacote_temp_valor.Visibility = (item.valor_total != null) ? ViewStates.Visible : ViewStates.Gone;

            pacote_dataEntrega.Text = (item.dataEntrega != null) ? activities.Start.currentActivity.GetString(Resource.String.pedido_activity_pacote_entrega_datas) + ": " + ((DateTime)item.dataEntrega).ToShortDateString() : string.Empty;
            pacote_dataEntrega.Visibility = (item.dataEntrega != null) ? ViewStates.Visible : ViewStates.Gone;

            return convertView;
        }
    }
}
