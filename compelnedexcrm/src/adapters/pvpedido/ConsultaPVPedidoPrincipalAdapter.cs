/*
 * Binds order search results (ContainerBuscaPVPedido) to list rows in
 * ConsultaPVPedidoPrincipalActivity, inflating one item_consulta_pvpedido layout per row. The
 * adapter keeps its own reference to the list it was built with. Count and GetView read from that
 * list, so AddAll has to extend it as well as the base adapter. GetView uses the view-holder
 * pattern: the TextView lookups are done once, when a row is inflated, and stored in the row's
 * Tag. Later calls for a recycled row only rewrite its texts and visibility.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using CRM.Entidades.enums;
using com.pelnedex.crm.activities.pvpedido;
using Drarator.Commom;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class ConsultaPVPedidoPrincipalAdapter : ArrayAdapter<ContainerBuscaPVPedido>
    {
        private ConsultaPVPedidoPrincipalActivity context;
        private List<ContainerBuscaPVPedido> itens { get; set; }
        /// <summary>
        /// Caches a row's TextView references so recycled rows skip FindViewById. It derives from
        /// Java.Lang.Object because View.Tag, where it is stored, takes a Java object.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Codigo;
            internal TextView ovTXT_ValorCodigo;
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_ValorParceiro;
            internal TextView ovTXT_DataMovimento;
            internal TextView ovTXT_ValorDataMovimento;
            internal TextView ovTXT_EtapaDeAprovacao;
            internal TextView ovTXT_ValorEtapaDeAprovacao;
            internal TextView ovTXT_Situacao;
            internal TextView ovTXT_ValorSituacao;
            internal TextView ovTXT_ValorTotal;
            internal TextView ovTXT_Troca;
            internal TextView ovTXT_ValorTroca;
            internal TextView ovTXT_ValorValorTotal;
            internal TextView ovTXT_TipoDeNegociacao;
            internal TextView ovTXT_ValorTipoDeNegociacao;
            internal TextView ovTXT_SituacaoERP;
            internal TextView ovTXT_ValorSituacaoERP;
        }

        /// <summary>
        /// The stock single-line layout passed to the base is not used for rows, since GetView
        /// inflates its own layout and never calls the base GetView.
        /// </summary>
        public ConsultaPVPedidoPrincipalAdapter(ConsultaPVPedidoPrincipalActivity context,
                                                List<ContainerBuscaPVPedido> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            itens = list;
        }

        /// <summary>
        /// Adds to the base adapter first, then appends the same items to itens; without the second
        /// step Count and GetView would not see the new rows. If an element is not a
        /// ContainerBuscaPVPedido, Cast throws InvalidCastException while AddRange enumerates it.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            itens.AddRange(collection.Cast<ContainerBuscaPVPedido>());
        }

        /// <summary>
        /// Reports the size of itens rather than the base adapter's count, which keeps it in step
        /// with the indexing in GetView.
        /// </summary>
        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// The id is the row position, so a row's id changes when items are inserted or removed
        /// before it.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // The position must lie in 0..Count-1; an out-of-range value makes the List indexer
            // throw ArgumentOutOfRangeException.
            var item = itens[position];
            ViewHolder holder;
            // A null convertView means there is no row to reuse, so a new layout is inflated and
            // its lookups are cached in a fresh holder. Otherwise the holder kept in Tag is
            // reused.
            if (convertView == null)
            {
                holder = new ViewHolder();
                // Inflating with a null root and attachToRoot false returns a detached row, which
                // the list view attaches after GetView returns.
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_consulta_pvpedido, null, false);
                holder.ovTXT_Codigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Codigo);
                holder.ovTXT_ValorCodigo = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorCodigo);
                holder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                holder.ovTXT_ValorParceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorParceiro);
                holder.ovTXT_DataMovimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataMovimento);
                holder.ovTXT_ValorDataMovimento = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataMovimento);
                holder.ovTXT_EtapaDeAprovacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_EtapaDeAprovacao);
                holder.ovTXT_ValorEtapaDeAprovacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorEtapaDeAprovacao);
                holder.ovTXT_Situacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Situacao);
                holder.ovTXT_ValorSituacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorSituacao);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);
                holder.ovTXT_Troca = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Troca);
                holder.ovTXT_ValorTroca = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTroca);
                holder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorTotal);
                holder.ovTXT_TipoDeNegociacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_TipoDeNegociacao);
                holder.ovTXT_ValorTipoDeNegociacao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTipoDeNegociacao);
                holder.ovTXT_SituacaoERP = convertView.FindViewById<TextView>(Resource.Id.ovTXT_SituacaoERP);
                holder.ovTXT_ValorSituacaoERP = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorSituacaoERP);
                // Storing the holder in Tag is what lets the else branch recover it when this row
                // is recycled.
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Every field is rewritten on each call, since a recycled row still holds the previous
            // item's texts. The total label puts the currency symbol in parentheses with its
            // trailing whitespace trimmed. For example, a symbol "R$  " gives the campo_total text
            // followed by " (R$)". When IsNullOrEmpty reports true, only a trailing space follows
            // the label.
            holder.ovTXT_ValorTotal.Text = Android.App.Application.Context.Resources.GetString(Resource.String.campo_total) + " " + (item.SimboloMoeda.IsNullOrEmpty() ? string.Empty : "(" + item.SimboloMoeda.TrimEnd() + ")");
            // The exchange label is built the same way from UnidadeDeMedidaTroca, except that the
            // unit is not trimmed.
            holder.ovTXT_Troca.Text = TZ.TXT_TROCA() + " " + (item.UnidadeDeMedidaTroca.IsNullOrEmpty() ? string.Empty : "(" + item.UnidadeDeMedidaTroca + ")");
            holder.ovTXT_ValorCodigo.Text = item.Numero;
            holder.ovTXT_ValorParceiro.Text = item.Parceiro;
            // ToShortDateString formats the date with the current culture's short date pattern.
            holder.ovTXT_ValorDataMovimento.Text = item.DataMovimento.ToShortDateString();
            holder.ovTXT_ValorSituacao.Text = item.SituacaoDescricao;
            holder.ovTXT_ValorValorTotal.Text = item.ValorTotalLiquidoPedido.ToNumero();
            // The boolean Troca is shown as the localized yes or no string.
            holder.ovTXT_ValorTroca.Text = (item.Troca) ? Android.App.Application.Context.Resources.GetString(Resource.String.campo_sim) : Android.App.Application.Context.Resources.GetString(Resource.String.campo_nao);
            holder.ovTXT_ValorTipoDeNegociacao.Text = item.PVTipoDeNegociacao;
            holder.ovTXT_ValorSituacaoERP.Text = item.StatusERP;
            holder.ovTXT_ValorEtapaDeAprovacao.Text = item.EtapaDeAprovacao;

            // The approval stage label and its value are shown only while the order's Situacao is
            // Aprovacao. Both branches set visibility because a recycled row may still carry the
            // state left by an earlier item.
            if (item.Situacao != PVPedidoSituacao.Aprovacao)
            {
                holder.ovTXT_EtapaDeAprovacao.Visibility = ViewStates.Gone;
                holder.ovTXT_ValorEtapaDeAprovacao.Visibility = ViewStates.Gone;
            }
            else
            {
                holder.ovTXT_EtapaDeAprovacao.Visibility = ViewStates.Visible;
                holder.ovTXT_ValorEtapaDeAprovacao.Visibility = ViewStates.Visible;
            }

            return convertView;
        }
    }
}
