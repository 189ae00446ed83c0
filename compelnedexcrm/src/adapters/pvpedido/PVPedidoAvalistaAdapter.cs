/*
 * Lists the guarantors of an order in ConsultaPVPedidoAvalistaActivity and lets the user delete
 * one from its row. Each row shows a name and a delete icon. Tapping the icon asks for
 * confirmation, deletes the record and reloads the order into PVPedidoController.pvPedido. It then
 * awaits the EventListener supplied to the constructor, so the screen can refresh. Both the name
 * shown and whether deletion is offered depend on the shared PVPedidoController state rather than
 * on the row alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using CRM.Entidades.container;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using CRM.Entidades.enums;

namespace com.pelnedex.crm.adapters.pvpedido
{
    public class PVPedidoAvalistaAdapter : ArrayAdapter<PVPedidoAvalista>
    {
        private ConsultaPVPedidoAvalistaActivity context;
        private List<PVPedidoAvalista> itens{ get; set; }
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView PVPedido_ovTXT_Avalista;
            internal ImageView ovIV_Excluir;
        }

        /// <summary>
        /// Click handler bound to one guarantor; a new instance is attached each time a row is
        /// bound.
        /// </summary>
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private PVPedidoAvalistaAdapter adapter;
            private PVPedidoAvalista pvPedidoAvalista;
            private ConsultaPVPedidoAvalistaActivity context;
            private List<PVPedidoAvalista> itens;
            private EventListener listener;

            public ExcluirClickListener(ConsultaPVPedidoAvalistaActivity context, 
                                        PVPedidoAvalistaAdapter adapter, 
                                        PVPedidoAvalista pvPedidoAvalista, 
                                        List<PVPedidoAvalista> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.pvPedidoAvalista = pvPedidoAvalista;
                this.itens = itens;
                this.listener = listener;
                this.context = context;
            }

            public void OnClick(View v)
            {
                // Nothing happens until the user confirms; the cancel callback returns without
                // doing anything.
                context.abreConfirmacao(Resource.String.titulo_confirmacao, Resource.String.questao_excluir_registro, async (s1, e1) =>
                {
                    // The progress dialog is shown before the delete and dismissed in finally, so
                    // it closes whether the steps succeed or throw.
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Animation.animation_circle);
                    tpd.Show();
                    try
                    {
                        // The record is deleted first, then the order is read again so that the
                        // shared pvPedido reflects the removal. The listener is awaited only after
                        // both steps succeed.
                        new PVPedidoAvalistaBO().Excluir(pvPedidoAvalista.IDPVPedidoAvalista);

                                        PVPedidoController.pvPedido = await new PVPedidoBO().Get( pvPedidoAvalista.IDPVPedido
                                        , true
                                        , false
                                        , true
                                        , true
                                        , false
                                        , false
                                );
                        // Awaited so that the dialog stays up until the host has finished
                        // reacting; 0 is the only value this class sends.
                        await listener.onEvent(0);
                    }
                    catch (Exception ex2)
                    {
                        // Any failure in the delete, the reload or the listener is shown as a
                        // message at the bottom of the screen, instead of propagating out of the
                        // async handler.
                        DCUtils.MostraMensagem(ex2.Message, DCMessagePosition.Bottom);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }
                }, (s1, e1) =>
                {
                    return;
                });
            }
        }

        public PVPedidoAvalistaAdapter( ConsultaPVPedidoAvalistaActivity context,
                                        List<PVPedidoAvalista> list, 
                                        EventListener listener)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.listener = listener;
            this.context = context;
            itens = list;
        }

        /// <summary>
        /// Receives the notification after a deletion; set by the constructor and passed to each
        /// click handler.
        /// </summary>
        public EventListener listener;
        private PVPedidoPrincipalActivity PVPedidoPrincipalActivity;

        /// <summary>
        /// Extends itens as well as the base adapter, because Count and GetView read only itens.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);

            itens.AddRange(collection.Cast<PVPedidoAvalista>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_pvpedido_avalista, null, false);
                holder.PVPedido_ovTXT_Avalista = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Avalista);
                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);

                convertView.Tag=holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Reattached on every bind, so a recycled row's icon deletes the item now shown in it,
            // not the one the row was first inflated for.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(context, this, item, itens, listener));

            // The order's TipoAvalista picks where the name comes from. TipoCliente reads
            // AvalistaEntidade.Nome, and any other type reads
            // ParceiroAvalistaEntidade.AvalistaNome. A missing entity or name shows an empty
            // string.
            if (PVPedidoController.pvPedido.TipoAvalista == TipoAvalistaEnum.TipoCliente)
            {
                holder.PVPedido_ovTXT_Avalista.Text = item.AvalistaEntidade?.Nome??"";
            }
            else
            {
                holder.PVPedido_ovTXT_Avalista.Text = item.ParceiroAvalistaEntidade?.AvalistaNome??"";
            }

            // In viewing mode the delete icon is hidden, so no guarantor can be removed from this
            // row.
            if( PVPedidoController.ModoVisualizacao )
                holder.ovIV_Excluir.Visibility = ViewStates.Gone;

            return convertView;
        }

        /// <summary>
        /// Callback whose Task the delete flow awaits, so the host can finish asynchronous work,
        /// such as reloading the list, before the progress dialog closes.
        /// </summary>
        public interface EventListener
        {
            System.Threading.Tasks.Task onEvent(int data);
        }
    }
}
