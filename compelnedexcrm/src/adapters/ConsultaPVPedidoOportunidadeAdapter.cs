/*
 * Feeds an Android expandable list where each group row is a PVPedido from the list given to the
 * constructor and each child row is one entry of that order's Itens. The list view asks for sizes
 * through GroupCount and GetChildrenCount, then calls GetGroupView and GetChildView to bind rows.
 * Inflated rows are reused through holder objects stored in each view's Tag. Group and child rows
 * use separate layouts and separate holder types, so each method casts a recycled convertView to
 * its own holder type.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using Java.Lang;
using System;
using System.Collections.Generic;
using System.Linq;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters
{
    class ConsultaPVPedidoOportunidadeAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Activity used only as the source of the LayoutInflater for both row layouts.
        /// </summary>
        Activity context;
        private List<PVPedido> listPVPedido { get; set; }
        private List<PVPedidoItem> listPVPedidoItem { get; set; }

        public ConsultaPVPedidoOportunidadeAdapter(Activity context, List<PVPedido> fretes)
        {
            this.context = context;
            // The caller's list is held by reference, so later changes to it are read on the next
            // count or bind.
            this.listPVPedido = fretes;
        }
        public override int GroupCount => listPVPedido.Count;

        /// <summary>
        /// Declares ids stable; group ids come from GetGroupId and child ids from each item's
        /// IDProduto.
        /// </summary>
        public override bool HasStableIds => true;

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // Wraps the order item in utils.JavaObject because this adapter contract returns a
            // Java.Lang.Object rather than a plain C# object.
            return new utils.JavaObject<PVPedidoItem>(listPVPedido[groupPosition].Itens[childPosition]);
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            // The child id is the product id of the item, not its position within the order.
            return listPVPedido[groupPosition].Itens[childPosition].IDProduto;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return listPVPedido[groupPosition].Itens.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            var item = listPVPedido[groupPosition].Itens[childPosition];
            ViewHolder viewHolder;

            // A null convertView means there is no row to reuse, so the layout is inflated and its
            // views are looked up once and cached in a ViewHolder; on reuse the holder comes back
            // from Tag and no FindViewById calls are made.
            if (convertView == null)
            {
                viewHolder = new ViewHolder();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.PVPedidoListViewItem, null, false);
                viewHolder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.PVPedido_ovIV_Excluir);
                viewHolder.ovTXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ProdutoDescricao);
                viewHolder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_Quantidade);
                viewHolder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorQuantidade);
                viewHolder.ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorUnitario);
                viewHolder.ovTXT_ValorValorUnitario = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorValorUnitario);
                viewHolder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorValorTotal);
                viewHolder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorTotal);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolder)convertView.Tag;
            }

            // The null-conditional operator keeps an item without ProdutoEntidade from throwing;
            // the description text is then set to null.
            viewHolder.ovTXT_ProdutoDescricao.Text = item.ProdutoEntidade?.Descricao;
            // Labels are rewritten on every bind from the application context's resources rather
            // than from the adapter's Activity.
            viewHolder.ovTXT_Quantidade.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_QUANTIDADE) + ":";
            // Quantity is formatted by ToNumero with argument 3, while the unit and total values
            // below pass 2.
            viewHolder.ovTXT_ValorQuantidade.Text = item.Quantidade.ToNumero(3);
            viewHolder.ovTXT_ValorUnitario.Text = Android.App.Application.Context.Resources.GetString(Resource.String.TXT_PCRUD_PRECO_UNITARIO) + ":";
            viewHolder.ovTXT_ValorValorUnitario.Text = item.ValorUnitarioLiquido.ToNumero(2);
            viewHolder.ovTXT_ValorTotal.Text = Android.App.Application.Context.Resources.GetString(Resource.String.MENU_PCRUD_PRECO_VALORTOTAL) + ":";
            viewHolder.ovTXT_ValorValorTotal.Text = item.ValorTotalLiquido.ToNumero(2);
            


            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            // Uses ElementAt where the other methods index the list directly; on a List both fetch
            // the element at the same position.
            return new utils.JavaObject<PVPedido>(listPVPedido.ElementAt(groupPosition));
        }

        public override long GetGroupId(int groupPosition)
        {
            // The group id is one more than the position, so the first order (position 0) gets id
            // 1; it follows position, not the order's own data.
            return groupPosition + 1;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            var item = listPVPedido[groupPosition];
            ViewHolderPVPedido viewHolder;

            if (convertView == null)
            {
                viewHolder = new ViewHolderPVPedido();

                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.ConsultaPVPedidoOportunidadeAdapter, null, false);
                viewHolder.ovTXT_ValorCodigo = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorCodigo);
                viewHolder.ovTXT_ValorIntegrado = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_ValorIntegrado);
                viewHolder.ovTXT_DataMovimento = convertView.FindViewById<TextView>(Resource.Id.PVPedido_ovTXT_DataMovimento);

                convertView.Tag = viewHolder;
            }
            else
            {
                viewHolder = (ViewHolderPVPedido)convertView.Tag;
            }

            // Concatenating an empty string turns Codigo into its text form.
            viewHolder.ovTXT_ValorCodigo.Text = item.Codigo+"";
            // Every group row gets the same TZ.TXT_NAO() text, whatever the order holds.
            viewHolder.ovTXT_ValorIntegrado.Text = TZ.TXT_NAO();
            // ToShortDateString formats with the current culture's short date pattern.
            viewHolder.ovTXT_DataMovimento.Text = item.DataMovimento.ToShortDateString();
           

            return convertView;
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            // All child rows report as selectable.
            return true;
        }

        /// <summary>
        /// Caches the child row's views; it derives from Java.Lang.Object so it can be stored in
        /// View.Tag.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_ProdutoDescricao;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_ValorQuantidade;
            internal TextView ovTXT_ValorValorUnitario;
            internal TextView ovTXT_ValorUnitario;
            internal TextView ovTXT_ValorValorTotal;
            internal TextView ovTXT_ValorTotal;
            internal ImageView ovIV_Excluir;
        }

        /// <summary>
        /// Holder for group row views, kept apart from ViewHolder because group rows use a
        /// different layout.
        /// </summary>
        internal class ViewHolderPVPedido : Java.Lang.Object
        {
            internal TextView ovTXT_ValorCodigo;
            internal TextView ovTXT_ValorIntegrado;
            internal TextView ovTXT_DataMovimento;
        }
    }
}
