using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.regras.pedidovenda;
using com.pelnedex.crm.domain.pedidovenda;
using static com.pelnedex.crm.arquitetura.regras.pedidovenda.RegraPedidoVendaNegociacao;
using System.Globalization;

namespace com.pelnedex.crm.adapters.pedidovenda
{
    public class PedidoVendaVencimentoAtendidoAdapter : ArrayAdapter<PedidoVendaAtendidoVencimento>
    {
        private Activity context;

        private string simboloMonetario;

        private NumberFormatInfo configMonetaria;

        private List<PedidoVendaAtendidoVencimento> itens { get; set; }

        public PedidoVendaVencimentoAtendidoAdapter(Activity context, List<PedidoVendaAtendidoVencimento> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<PedidoVendaAtendidoVencimento>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PedidoVendaAtendidoVencimento item = itens[position];
            ViewHolder holder = null;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.list_view_pedido_venda_vencimento_atendimento_tarefa_item, null);
                holder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VencimentoAtendidoData);
                holder.ovTXT_Valor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_VencimentoAtendidoValor);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            if (item.dolar && !item.troca)
            {
                simboloMonetario = simboloMonetarioDolar;
                configMonetaria = configMonetariaDolar;
            }
            else
            {
                simboloMonetario = simboloMonetarioReal;
                configMonetaria = configMonetariaReal;
            }


            holder.ovTXT_Data.TextFormatted = Html.FromHtml(Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_data) + ": " + item.data.ToShortDateString());
            if (item.troca)
            {
                holder.ovTXT_Valor.TextFormatted = Html.FromHtml("<b>" + Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_vlrparcela).Split('(')[0] + " (SC)</b>: " + string.Format(configMonetaria, "{0:C}", item.valor));
            }
            else
            {
                holder.ovTXT_Valor.TextFormatted = Html.FromHtml("<b>" + Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_vencimento_valor).Split('(')[0] + $" ({simboloMonetario})</b>: " + string.Format(configMonetaria, "{0:C}", item.valor));
            }

            return convertView;
        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Data;
            internal TextView ovTXT_Valor;
        }
    }
}
