using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.pedidovenda;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using System.Linq;
using System.Globalization;

namespace com.pelnedex.crm.adapters.pedidovenda
{
    public class PedidoVendaVencimentoAdapter : ArrayAdapter<PedidoVendaVencimento>
    {
        private bool troca = RegraPedidoVendaNegociacao.pedidoVenda.troca;

        private ConsultaPedidoVendaVencimentoActivity context;

        private string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar && !RegraPedidoVendaNegociacao.pedidoVenda.troca ?
            RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;

        private NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.pedidoVenda.dolar && !RegraPedidoVendaNegociacao.pedidoVenda.troca ?
            RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;

        private List<PedidoVendaVencimento> itens { get; set; }

        public PedidoVendaVencimentoAdapter(ConsultaPedidoVendaVencimentoActivity context, List<PedidoVendaVencimento> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<PedidoVendaVencimento>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PedidoVendaVencimento item = itens[position];
            ViewHolder holder = null;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.list_view_pedido_venda_vencimento_item, null);
                holder.ovTXT_Parcela = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parcela);
                holder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Data);
                holder.ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Valor);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_Parcela.TextFormatted = Html.FromHtml($"<b>{Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_num)}</b>: " + item.parcela);
            holder.ovTXT_Data.TextFormatted = Html.FromHtml(Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_data) + ": " + item.dataVencimento?.ToShortDateString());
            if (troca)
            {
                holder.ovTXT_Valor.TextFormatted = Html.FromHtml("<b>" + Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_vlrparcela).Split('(')[0] + " (SC)</b>: " + string.Format(configMonetaria, "{0:C}", item.valor));
                holder.ovTXT_ValorTotal.TextFormatted = Html.FromHtml("<b>" + Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_total).Split('(')[0] + " (SC)</b>: " + string.Format(configMonetaria, "{0:C}", item.valorTotal));
            }
            else
            {
                holder.ovTXT_Valor.TextFormatted = Html.FromHtml("<b>" + Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_valor).Split('(')[0] + $" ({simboloMonetario})</b>: " + string.Format(configMonetaria, "{0:C}", item.valor));
                holder.ovTXT_ValorTotal.TextFormatted = Html.FromHtml("<b>" + Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_valortotal).Split('(')[0] + $" ({simboloMonetario})</b>: " + string.Format(configMonetaria, "{0:C}", item.valorTotal));
            }

            return convertView;
        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Parcela;
            internal TextView ovTXT_Data;
            internal TextView ovTXT_Valor;
            internal TextView ovTXT_ValorTotal;
        }
    }
}
