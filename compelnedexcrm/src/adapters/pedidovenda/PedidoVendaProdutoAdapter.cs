using System;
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
    public class PedidoVendaProdutoAdapter : ArrayAdapter<ItemPedidoVenda>
    {
        private ConsultaPedidoVendaProdutoActivity context;

        private string simboloMonetario = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.simboloMonetarioDolar : RegraPedidoVendaNegociacao.simboloMonetarioReal;

        private NumberFormatInfo configMonetaria = RegraPedidoVendaNegociacao.pedidoVenda.dolar ? RegraPedidoVendaNegociacao.configMonetariaDolar : RegraPedidoVendaNegociacao.configMonetariaReal;

        private bool deveExibirValorProduto = true;

        private List<ItemPedidoVenda> itens { get; set; }

        public PedidoVendaProdutoAdapter(ConsultaPedidoVendaProdutoActivity context, List<ItemPedidoVenda> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;

            

            deveExibirValorProduto = RegraPedidoVendaProduto.DeveExibirValorProduto(
                RegraPedidoVendaNegociacao.pedidoVenda.idCondicaoDePagamento.GetValueOrDefault(), 
                RegraPedidoVendaNegociacao.pedidoVenda.idTabelaDePreco.GetValueOrDefault());

        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ItemPedidoVenda>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ItemPedidoVenda item = itens[position];
            ViewHolder holder = null;

            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.list_view_pedido_venda_produto_item, null);
                holder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Produto);
                holder.ovTXT_Dose = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Dose);
                holder.ovTXT_Area = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Area);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                holder.ovTXT_NAplicacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_NAplicacao);
                holder.ovTXT_ValorLiquidoUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorLiquidoUnitario);

                holder.ovTXT_ValorDose = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDose);
                holder.ovTXT_ValorArea = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorArea);
                holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);
                holder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorTotal);
                holder.ovTXT_ValorNAplicacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNAplicacao);
                holder.ovTXT_ValorValorLiquidoUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorLiquidoUnitario);
     

                holder.ovLBL_DataEntregaItem = convertView.FindViewById<TextView>(Resource.Id.ovLBL_DataEntregaItem);
                holder.ovTXT_DataEntregaItem = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataEntregaItem);

                if (!deveExibirValorProduto)
                {
                    holder.ovTXT_ValorValorTotal.Visibility = ViewStates.Gone;
                    holder.ovTXT_ValorTotal.Visibility = ViewStates.Gone;

                    holder.ovTXT_ValorValorLiquidoUnitario.Visibility = ViewStates.Gone;
                    holder.ovTXT_ValorLiquidoUnitario.Visibility = ViewStates.Gone;
                }

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }


            holder.ovTXT_Produto.Text = item.produto;
            holder.ovTXT_Dose.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_dose) + $" ({item.unidadeMedida}/{item.unidadeMedidaArea}):";
            holder.ovTXT_Area.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_area_pedido).Replace("MEDIDA_AREA", item.unidadeMedidaArea) + ":";
            holder.ovTXT_Quantidade.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_quantidade) + $" ({item.unidadeMedidaVenda}):";
            holder.ovTXT_ValorTotal.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_valor_total).Split('(')[0] + $"({simboloMonetario}):";
            holder.ovTXT_NAplicacao.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_numero_aplicacao) + ":";
            holder.ovTXT_ValorLiquidoUnitario.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_valor_liquido_unitario).Split('(')[0] + $"({simboloMonetario}):";
            holder.ovLBL_DataEntregaItem.Text = Android.App.Application.Context.Resources.GetString(Resource.String.pedido_venda_data_entrega_item) + ":";

            holder.ovTXT_ValorDose.TextFormatted = Html.FromHtml("<b>" + item.dose.ToNumero(4) + "<b/>");
            holder.ovTXT_ValorArea.TextFormatted = Html.FromHtml("<b>" + item.areaPedido.ToNumero(2) + "<b/>");
            holder.ovTXT_ValorQuantidade.TextFormatted = Html.FromHtml($"<b>{item.quantidade}<b/>");
            holder.ovTXT_ValorValorTotal.TextFormatted = Html.FromHtml("<b>" + string.Format(configMonetaria, "{0:C}", item.valorTotal) + "<b/>");
            holder.ovTXT_ValorNAplicacao.TextFormatted = Html.FromHtml($"<b>{item.numeroAplicacao}</b>");
            holder.ovTXT_ValorValorLiquidoUnitario.TextFormatted = Html.FromHtml("<b>" + string.Format(configMonetaria, "{0:C}", item.valorUnitario) + "<b/>");

            if (item.DataEntregaItem != null)
            {
                holder.ovTXT_DataEntregaItem.TextFormatted = Html.FromHtml("<b>" + item.DataEntregaItem.Value.ToShortDateString() + "</b>");
            }


            

            return convertView;
        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Produto;
            internal TextView ovTXT_Dose;
            internal TextView ovTXT_Area;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_ValorTotal;
            internal TextView ovTXT_NAplicacao;
            internal TextView ovTXT_ValorLiquidoUnitario;
            internal TextView ovLBL_DataEntregaItem;

            internal TextView ovTXT_ValorDose;
            internal TextView ovTXT_ValorArea;
            internal TextView ovTXT_ValorQuantidade;
            internal TextView ovTXT_ValorValorTotal;
            internal TextView ovTXT_ValorNAplicacao;
            internal TextView ovTXT_ValorValorLiquidoUnitario;
            internal TextView ovTXT_DataEntregaItem;
        }
    }
}
