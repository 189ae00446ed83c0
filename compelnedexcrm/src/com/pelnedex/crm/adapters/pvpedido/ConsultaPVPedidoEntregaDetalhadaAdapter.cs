/*
 * Shows each detailed delivery of an order item as a row, inflating a row only when the list has
 * none to recycle and keeping its looked-up views in a ViewHolder on the row's Tag. Each bind
 * fills the date and quantity and attaches a new delete listener for that row's delivery. A
 * confirmed delete removes the delivery from the list of the order item held by
 * PVPedidoItemActivity.pvPedidoItem, then awaits the screen's EventListener, which the screen uses
 * to refresh.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades;
using CRM.Entidades.entidades;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using DCUtils = global::com.pelnedex.crm.arquitetura.cm.geral.DCUtils;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;

namespace com.pelnedex.crm.com.pelnedex.crm.adapters.pvpedido
{
    /// <summary>
    /// Lists the detailed deliveries of an order item, showing the expected date and quantity, with
    /// a delete icon.
    /// </summary>
    public class ConsultaPVPedidoEntregaDetalhadaAdapter : BaseAdapter<PVPedidoItemEntregaDetalhada>
    {
        private ConsultaPVPedidoEntregaDetalhadaActivity context;
        /// <summary>
        /// Kept by reference from the caller, not copied; Count and the indexer read only this
        /// list, so the number of rows follows it.
        /// </summary>
        private List<PVPedidoItemEntregaDetalhada> items { get; set; }
        /// <summary>
        /// Awaited after each confirmed delete, always with 0.
        /// </summary>
        private EventListener listener;

        public ConsultaPVPedidoEntregaDetalhadaAdapter(ConsultaPVPedidoEntregaDetalhadaActivity context, List<PVPedidoItemEntregaDetalhada> list, EventListener listener)
        {
            this.context = context;
            this.items = list;
            this.listener = listener;
        }

        public override PVPedidoItemEntregaDetalhada this[int position]
        {
            get { return this.items[position]; }
        }

        public override int Count { get { return this.items.Count; } }

        /// <summary>
        /// Ids are row positions, so they shift when a delivery earlier in the list is removed.
        /// </summary>
        public override long GetItemId(int position) { return position; }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            PVPedidoItemEntregaDetalhada item = this[position];
            ViewHolder holder;

            // A recycled row already carries its holder in Tag, so the view lookups below run only
            // once per inflated row.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = context.LayoutInflater.Inflate(Resource.Layout.ConsultaPVPedidoItemEntregaDetalhada_ListItem, null);

                holder.ovTXT_DataPrevisaoEntrega = convertView.FindViewById<TextView>(Resource.Id.consultaPVPedidoItemEntregaDetalhada_listItem_ovTXT_DataPrevisaoEntrega);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.consultaPVPedidoItemEntregaDetalhada_listItem_ovTXT_Quantidade);
                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.consultaPVPedidoItemEntregaDetalhada_listItem_ovIV_Excluir);

                convertView.Tag = holder;
            }
            else { holder = (ViewHolder)convertView.Tag; }

            // A missing expected date leaves the date field empty.
            holder.ovTXT_DataPrevisaoEntrega.Text = item.DataPrevisaoEntrega == null ? null : item.DataPrevisaoEntrega.Value.ToShortDateString();
            // Quantity is shown with four decimal places.
            holder.ovTXT_Quantidade.Text = item.Quantidade.ToNumero(4, false, false, false);
            // A new listener is set on every bind and replaces the old one, so a recycled row
            // deletes the delivery it shows now.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, items, listener));

            // In view mode the delete icon is hidden. It is never made visible again here, so a
            // recycled row keeps whatever visibility it already has.
            if (PVPedidoController.ModoVisualizacao)
            {
                holder.ovIV_Excluir.Visibility = ViewStates.Gone;
            }

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_DataPrevisaoEntrega;
            internal TextView ovTXT_Quantidade;
            internal ImageView ovIV_Excluir;
        }

        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private ConsultaPVPedidoEntregaDetalhadaAdapter adapter;
            private PVPedidoItemEntregaDetalhada entregaDetalhada;
            private ConsultaPVPedidoEntregaDetalhadaActivity context;
            private List<PVPedidoItemEntregaDetalhada> ListaEntregas;
            private EventListener listener;

            public ExcluirClickListener(ConsultaPVPedidoEntregaDetalhadaAdapter adapter, ConsultaPVPedidoEntregaDetalhadaActivity context, PVPedidoItemEntregaDetalhada entregaDetalhada, List<PVPedidoItemEntregaDetalhada> ListaEntregas, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.entregaDetalhada = entregaDetalhada;
                this.ListaEntregas = ListaEntregas;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The delete runs only if the user confirms; the second handler leaves everything
                // as it is.
                context.abreConfirmacao(Resource.String.mensagem_desejaexcluirregistro_titulo, Resource.String.mensagem_desejaexcluirregistro_text, async (s1, e1) =>
                {
                    // The spinner stays up while the removal and the awaited refresh run, and
                    // finally dismisses it even when the refresh throws.
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Drawable.iconloading_spinner);
                    tpd.Show();

                    try
                    {
                        // Nothing is persisted here: the delivery is only taken out of the current
                        // order item's in-memory list, and the listener then refreshes the screen.
                        PVPedidoItemActivity.pvPedidoItem.ListaPrevisaoEntregaDetalhada.Remove(entregaDetalhada);

                        // An error from the refresh is caught below, and its message is shown at
                        // the bottom of the screen.
                        await listener.onEvent(0);
                    }
                    catch (Exception ex) { DCUtils.MostraMensagem(ex.Message, DCMessagePosition.Bottom); }
                    finally { tpd.Dismiss(); }
                },
                (s1, e1) => { });
            }
        }

        /// <summary>
        /// Returning a Task lets the delete handler await the screen's work before it closes the
        /// spinner.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }
    }
}
