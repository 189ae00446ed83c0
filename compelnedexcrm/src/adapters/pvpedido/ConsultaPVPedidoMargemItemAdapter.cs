/*
 * Lists per-item margin details for an order: product code and description, item total, margin
 * percentage, net unit value and quantity, each beside a label. Rows come from a List of
 * ContainerCalculaMargemItem kept in itens, not from the base ArrayAdapter's storage, which starts
 * empty because the constructor passes no list. Count and GetView read itens and AddAll appends to
 * it, so itens is the single source of rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Regras.regras;
using Java.Lang;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    public class ConsultaPVPedidoMargemItemAdapter : ArrayAdapter<ContainerExibirMargem>
    {
        Context context;
        private List<ContainerCalculaMargemItem> itens { get; set;}
        /// <summary>
        /// Obtained once per instance from a new PVPedidoBO, then used for every margin value this
        /// adapter formats.
        /// </summary>
        int casasDecimais = new PVPedidoBO().GetQuantidadeCasasDecimaisPercentual();




        public ConsultaPVPedidoMargemItemAdapter(Context context, List<ContainerCalculaMargemItem> list): base(context, Android.Resource.Layout.SimpleListItem1)
        {
            this.context = context;
            this.itens = list;
        }
        /// <summary>
        /// Elements must be ContainerCalculaMargemItem, even though the base adapter is typed on
        /// ContainerExibirMargem; any other type makes the Cast throw during AddRange.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            itens.AddRange(collection.Cast<ContainerCalculaMargemItem>());
        }

        public override int Count => itens.Count;

        public override long GetItemId(int position)
        {
            // Returns the position as the id.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder viewHolder;

            // The first use of a row inflates the layout and caches ten views in a ViewHolder;
            // recycled rows read the holder back from Tag.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ListViewPVPedidoMargemItemAdapter, null, false);
                viewHolder.ovTXT_Produto = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_Produto);
                viewHolder.ovTXT_ValorTotalItem = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorTotalItem);
                viewHolder.ovLBL_Quantidade = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovLBL_Quantidade);
                viewHolder.ovLBL_ValorTotalLiquido = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovLBL_ValorTotalLiquido);

                viewHolder.ovTXT_ValorProduto = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorProduto);
                viewHolder.ovTXT_ValorValorTotalItem = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorValorTotalItem);
                viewHolder.ovTXT_PercentualMargemItem = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_PercentualMargemItem);
                viewHolder.ovTXT_ValorPercentualMargemItem = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorPercentualMargemItem);
                viewHolder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_Quantidade);
                viewHolder.ovTXT_ValorUnitarioLiquido = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorUnitarioLiquido);
                convertView.Tag = viewHolder;

            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            // Requires item.Item and its ProdutoEntidade to be non-null, since neither is guarded;
            // for example, code 10 with description Seed shows as "10 - Seed".
            viewHolder.ovTXT_ValorProduto.Text = item.Item.ProdutoEntidade.Codigo + " - " + item.Item.ProdutoEntidade.Descricao;
            // Totals, unit value and quantity pass 4 to ToNumero; only the margin uses
            // casasDecimais.
            viewHolder.ovTXT_ValorValorTotalItem.Text = item.ValorTotal.ToNumero(4);
            viewHolder.ovTXT_ValorPercentualMargemItem.Text = item.ValorMargem.ToNumero(casasDecimais);
            viewHolder.ovTXT_ValorUnitarioLiquido.Text = item.ValorUnitarioLiquido.ToNumero(4);
            viewHolder.ovTXT_Quantidade.Text = item.Quantidade.ToNumero(4);


            // Label texts are written on every bind, after the values, so recycled rows keep the
            // correct labels.
            viewHolder.ovTXT_Produto.Text = TZ.TXT_PVPEDIDO_PRODUTO() + ":";
            viewHolder.ovTXT_ValorTotalItem.Text = TZ.TXT_PVPEDIDO_VALORTOTALITEMPEDIDO() + ":";
            viewHolder.ovTXT_PercentualMargemItem.Text = TZ.TXT_PVPEDIDO_MARGEMITEMMARGEMITEM() + ":";

            viewHolder.ovLBL_Quantidade.Text = TZ.TXT_QUANTIDADE() + ":";
            return convertView;



        }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Produto;
            internal TextView ovTXT_ValorTotalItem;
            internal TextView ovTXT_ValorProduto;
            internal TextView ovTXT_ValorValorTotalItem;
            internal TextView ovTXT_PercentualMargemItem;
            internal TextView ovTXT_ValorPercentualMargemItem;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_ValorUnitarioLiquido;
            internal TextView ovLBL_ValorTotalLiquido;
            internal TextView ovLBL_Quantidade;
        }
    }
}
