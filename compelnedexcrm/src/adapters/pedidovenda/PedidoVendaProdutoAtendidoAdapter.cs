using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.domain.pedidovenda;
using static com.pelnedex.crm.arquitetura.regras.pedidovenda.RegraPedidoVendaNegociacao;
using System.Globalization;

namespace com.pelnedex.crm.adapters.pedidovenda
{
    public class PedidoVendaProdutoAtendidoAdapter : BaseAdapter<ItemPedidoVendaAtendido>
    {
        private Activity context;

        private string simboloMonetario;

        private NumberFormatInfo configMonetaria;

        private List<ItemPedidoVendaAtendido> itens { get; set; }

        public PedidoVendaProdutoAtendidoAdapter(Activity context, List<ItemPedidoVendaAtendido> list)
        {
            this.context = context;
            itens = list;
        }

        public override ItemPedidoVendaAtendido this[int position] => itens[position];

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ItemPedidoVendaAtendido item = itens[position];
            ViewHolder holder = null;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.list_view_pedido_venda_produto_atendimento_tarefa_item, null);
                holder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PedidoNumeroLoteProduto);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PedidoQuantidadeProduto);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PedidoTotalPemdendeProduto);
                holder.ovTXT_ValorLiquidoUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PedidoValorUnitarioProduto);

                holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PedidoValorQuantidadeProduto);
                holder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PedidoValorTotalPemdendeProduto);
                holder.ovTXT_ValorValorLiquidoUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_PedidoValorValorUnitarioProduto);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            if (item.dolar)
            {
                simboloMonetario = simboloMonetarioDolar;
                configMonetaria = configMonetariaDolar;
            }
            else
            {
                simboloMonetario = simboloMonetarioReal;
                configMonetaria = configMonetariaReal;
            }



            holder.ovTXT_Produto.Text = item.descricao;
            holder.ovTXT_Quantidade.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_quantidade) + ":";
            holder.ovTXT_ValorTotal.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_valor_total).Split('(')[0] + $"({simboloMonetario}):";
            holder.ovTXT_ValorLiquidoUnitario.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_valor_liquido_unitario).Split('(')[0] + $"({simboloMonetario}):";

            holder.ovTXT_ValorQuantidade.Text = item.quantidade.ToNumero(3);
            holder.ovTXT_ValorValorTotal.Text = string.Format(configMonetaria, "{0:C}", item.preco * item.quantidade);
            holder.ovTXT_ValorValorLiquidoUnitario.Text = string.Format(configMonetaria, "{0:C}", item.preco);

            return convertView;
        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Produto;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_ValorTotal;
            internal TextView ovTXT_ValorLiquidoUnitario;

            internal TextView ovTXT_ValorQuantidade;
            internal TextView ovTXT_ValorValorTotal;
            internal TextView ovTXT_ValorValorLiquidoUnitario;
        }

    }
}
