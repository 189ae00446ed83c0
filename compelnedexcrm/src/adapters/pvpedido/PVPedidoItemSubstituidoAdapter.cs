/*
 * Lists the items of the current order in a single-level list: description, quantity, unit and
 * total value, and, for trade negotiations, the quantity due for delivery. The order itself is
 * read from the static PVPedidoController.pvPedido, both for the currency and campaign symbols and
 * for deciding which rows appear. Count and GetView read the adapter's own itens list, which
 * AddAll keeps extended along with the base adapter. Each row's delete icon asks for confirmation,
 * then deletes the item, reloads the order into the controller and awaits the host's EventListener
 * so it can rebuild the screen.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using com.pelnedex.crm.activities.pvpedido;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.componentes;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.adapters.pvpedido
{
    class PVPedidoItemSubstituidoAdapter : ArrayAdapter<PVPedidoItem>
    {
        PVPedidoPrincipalActivity context;
        EventListener listener;

        List<PVPedidoItem> itens { get; set; }

        /// <summary>
        /// Field initializers run once when the adapter is created, so the symbols reflect the
        /// order held by the controller at that moment.
        /// </summary>
        string simboloMoeda = new PVMoedaBO().GetSimbolo(PVPedidoController.pvPedido);
        string simboloCampanha = new PVCampanhaTrocaProdutoAgricolaValorBO().GetSimbolo(PVPedidoController.pvPedido);

        /// <summary>
        /// The base layout is a placeholder, since GetView always inflates its own row layout.
        /// </summary>
        public PVPedidoItemSubstituidoAdapter(PVPedidoPrincipalActivity context, List<PVPedidoItem> list, EventListener listener) : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.listener = listener;
        }

        /// <summary>
        /// The base adapter and itens are both extended here, so Count, which reads itens, includes
        /// the added items.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<PVPedidoItem>());
        }

        public override int Count
        {
            get
            {
                return this.itens.Count;
            }
        }

        /// <summary>
        /// Ids are plain positions, so an item's id changes when items before it are removed.
        /// </summary>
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
                convertView = Android.Views.LayoutInflater.From(context).Inflate(Resource.Layout.pvpedido_item_substituido_lv, null);
                holder.ovIV_Excluir = convertView.FindViewById<ImageView>(Resource.Id.ovIV_Excluir);

                holder.ovTXT_ProdutoDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ProdutoDescricao);
                holder.ovTXT_Quantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Quantidade);
                holder.ovTXT_ValorQuantidade = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidade);

                holder.ovTXT_ValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorUnitario);
                holder.ovTXT_ValorValorUnitario = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorUnitario);

                holder.ovTXT_ValorValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorValorTotal);
                holder.ovTXT_ValorTotal = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorTotal);

                holder.ovTXT_ValorQuantidadeParaEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorQuantidadeParaEntrega);
                holder.ovTXT_QuantidadeParaEntrega = convertView.FindViewById<TextView>(Resource.Id.ovTXT_QuantidadeParaEntrega);
                holder.ovLL_QuantidadeParaEntrega = convertView.FindViewById<LinearLayout>(Resource.Id.ovLL_QuantidadeParaEntrega);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.ovTXT_ProdutoDescricao.Text = item.ProdutoEntidade?.Descricao;
            holder.ovTXT_Quantidade.Text = Application.Context.Resources.GetString(Resource.String.pvPedido_quantidade) + ":";
            holder.ovTXT_ValorQuantidade.Text = item.Quantidade.ToNumero(3);

            holder.ovTXT_ValorUnitario.Text = (Application.Context.Resources.GetString(Resource.String.pvPedido_textView_valorUnitario)) + (" " + simboloMoeda) + ":";
            holder.ovTXT_ValorValorUnitario.Text = item.ValorUnitarioLiquido.ToNumero(2);

            holder.ovTXT_ValorTotal.Text = (Application.Context.Resources.GetString(Resource.String.pvPedido_textView_valorTotal)) + (" " + simboloMoeda) + ":";
            holder.ovTXT_ValorValorTotal.Text = item.ValorTotalLiquido.ToNumero(2);

            // The delivery-quantity label always carries the campaign symbol, even when the row is
            // hidden.
            holder.ovTXT_QuantidadeParaEntrega.Text = Application.Context.Resources.GetString(Resource.String.pvPedido_textView_quantidade) + " " + simboloCampanha + "):";
            // Decimal places for the delivery quantity default to 4. When the order has an
            // exchange campaign, the campaign's own setting replaces that: a campaign value of 3
            // formats with ToNumero(3).
            long cas2 = 4;
            if (PVPedidoController.pvPedido.PVCampanhaTrocaEntidade != null)
                cas2 = PVPedidoController.pvPedido.PVCampanhaTrocaEntidade.QuantidadeCasasQTDTotalEntrega;
            holder.ovTXT_ValorQuantidadeParaEntrega.Text = item.QuantidadeProdutoAgricolaTroca.ToNumero((int)cas2);

            // Replaced on every bind so a recycled row deletes the item it currently shows.
            holder.ovIV_Excluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));

            // The delivery row is shown only when the order has a negotiation type and that type
            // is a trade; a missing type hides it.
            if (PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade != null && PVPedidoController.pvPedido.PVTipoDeNegociacaoEntidade.Troca)
                holder.ovLL_QuantidadeParaEntrega.Visibility = ViewStates.Visible;
            else
                holder.ovLL_QuantidadeParaEntrega.Visibility = ViewStates.Gone;

            return convertView;
        }

        internal class ViewHolder : Java.Lang.Object
        {

            internal TextView ovTXT_ProdutoDescricao;
            internal TextView ovTXT_Quantidade;
            internal TextView ovTXT_ValorQuantidade;
            internal TextView ovTXT_ValorValorUnitario;
            internal TextView ovTXT_ValorUnitario;
            internal TextView ovTXT_ValorValorTotal;
            internal TextView ovTXT_ValorTotal;
            internal TextView ovTXT_ValorQuantidadeParaEntrega;
            internal TextView ovTXT_QuantidadeParaEntrega;
            internal LinearLayout ovLL_QuantidadeParaEntrega;
            internal ImageView ovIV_Excluir;

        }

        /// <summary>
        /// Deletes one order item after confirmation. It does not touch the adapter's list itself;
        /// the screen is refreshed through the listener.
        /// </summary>
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {

            private PVPedidoItemSubstituidoAdapter adapter;

            PVPedidoItem pvPedidoItem;
            PVPedidoPrincipalActivity context;

            List<PVPedidoItem> itens;
            EventListener listener;

            public ExcluirClickListener(PVPedidoItemSubstituidoAdapter adapter, PVPedidoPrincipalActivity context, PVPedidoItem pvPedidoItem, List<PVPedidoItem> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.pvPedidoItem = pvPedidoItem;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // The cancel callback is empty, so declining leaves everything unchanged.
                context.abreConfirmacao(Resource.String.alertdialog_title_pergunta_exclusao, Resource.String.alertdialog_message_pergunta_exclusao, async (s1, e1) =>
                {
                    // The spinner covers the whole async sequence and is dismissed in finally,
                    // whether the steps succeed or fail.
                    TransparentProgressDialog tpd = new TransparentProgressDialog(context, Resource.Animation.fa_spin);

                    tpd.Show();

                    try
                    {
                        PVPedidoItemBO boPVPedidoItem = new PVPedidoItemBO();

                        // The deletion passes the current order's exchange-table item, so it must
                        // run before the order is reloaded and replaced.
                        await boPVPedidoItem.Excluir(pvPedidoItem.IDPVPedidoItem, PVPedidoController.pvPedido.TabelaDeCambioItemEntidade, true);

                        // Reloads the order after the deletion so the controller's static order
                        // reflects it. The boolean flags are passed straight to the reload.
                        PVPedidoController.pvPedido = await new PVPedidoBO().Get(pvPedidoItem.IDPVPedido, true, false, true, true, false, false);

                        // Awaited last, so the host reacts only after the reloaded order is in
                        // place. An exception from any of the three steps skips the rest and is
                        // shown as a message.
                        await listener.onEvent(0);
                    }
                    catch (Exception ex)
                    {
                        DCUtils.MostraMensagem(ex.Message, DCMessagePosition.TOP);
                    }
                    finally
                    {
                        tpd.Dismiss();
                    }
                }, (s1, e1) => { }, false, false);
            }
        }

        /// <summary>
        /// Returns a Task so the delete handler can await the host's refresh inside its try block.
        /// </summary>
        public interface EventListener
        {
            Task onEvent(int data);
        }
    }

}
