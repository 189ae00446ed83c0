/*
 * Shows the speakers of an expense reimbursement request as editable cards, each with a text field
 * for the speaker's name and a delete button. Edits flow back into the bound item through a focus
 * listener, while deleting goes through a confirmation dialog that removes the speaker from the
 * controller's shared Palestrantes list and then awaits the EventListener supplied by the
 * activity. ReembolsoDespesasController.IsVisualizando, read on every bind, switches a row to
 * read-only. Row count and row data come from itens, the list the activity passed in.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Runtime;

using Drarator.Commom;
using global::com.pelnedex.crm.activities.agenda;


using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using CRM.Entidades.entidades;
using com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas;

namespace com.pelnedex.crm.adapters.ReembolsoDespesas
{
    internal class ReembolsoDespesasPalestrantesListagemAdapter : ArrayAdapter<SolicitacaoReembolsoPalestrantes>
    {

        global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasPalestrantesListagemActivity context;

        private List<SolicitacaoReembolsoPalestrantes> itens { get; set; }
        /// <summary>
        /// Callback from the activity, handed to each delete listener and awaited after a speaker
        /// is removed.
        /// </summary>
        EventListener listener;
        public ReembolsoDespesasPalestrantesListagemAdapter(global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasPalestrantesListagemActivity context,
         List<SolicitacaoReembolsoPalestrantes> list, EventListener _listener) : base(context, Android.Resource.Layout.SimpleListItem1, (IList<SolicitacaoReembolsoPalestrantes>)list)
        {
            this.context = context;
            itens = list;
            listener = _listener;
        }
        /// <summary>
        /// Appends to the base storage and to itens; only itens drives Count and GetView.
        /// </summary>
        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            this.itens.AddRange(collection.Cast<SolicitacaoReembolsoPalestrantes>());
        }

        public override int Count
        {
            get { return itens.Count; }
        }

        /// <summary>
        /// Position is returned as the ID, so IDs shift when speakers are removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = itens[position];

            if (convertView == null)
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.CRM_ReembolsoDespesas_Palestrantes_Listagem_Item, null);

            CardReembolsoPalestrantes holder;
            // Holder is built fresh per bind from the row's views; nothing is cached on the view.
            holder = new CardReembolsoPalestrantes() {
                Card = convertView.FindViewById<TableRow>(Resource.Id.RDPli_Card),
                BtnExcluir = convertView.FindViewById<LinearLayout>(Resource.Id.RDPli_BtnExcluir),
                ovLL_Palestrante = convertView.FindViewById<LinearLayout>(Resource.Id.RDPli_LL_Palestrante),
                ovTXT_Palestrante = convertView.FindViewById<CustomFormRoundedEditText>(Resource.Id.RDPli_TXT_Palestrante)
            };

            // New white rectangle with corners rounded by 10, converted with DroidUtils.ToPixels,
            // on every bind.
            GradientDrawable drawable = new GradientDrawable();
            drawable.SetShape(ShapeType.Rectangle);
            drawable.SetCornerRadius(DroidUtils.ToPixels(10));
            drawable.SetColor(Android.Graphics.Color.White);
            holder.Card.Background = drawable;

            // The field is overwritten on every bind, so a recycled view never keeps the previous
            // speaker's text.
            holder.ovTXT_Palestrante.Text = item.Descricao;

            // The text is written back to the item only when focus changes, so a name typed
            // without leaving the field is not stored. The listener is replaced on every bind, so
            // it writes only to the item bound now.
            holder.ovTXT_Palestrante.OnFocusChangeListener = new PalestranteFocusListener(item);

            // Read-only mode disables the field, removes the delete button from the layout and
            // gives the name container wrap-content width, match-parent height and weight 1, so it
            // stretches over the space the button left.
            if (ReembolsoDespesasController.IsVisualizando)
            {
                holder.ovTXT_Palestrante.Enabled = false;
                holder.BtnExcluir.Visibility = ViewStates.Gone;
                TableRow.LayoutParams linearParams = new TableRow.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent, 1f);
                holder.ovLL_Palestrante.LayoutParameters = linearParams;
            }
            else
            {
                // A new listener per bind replaces the view's previous one, so a click deletes the
                // speaker shown now.
                holder.BtnExcluir.SetOnClickListener(new ExcluirClickListener(this, context, item, itens, listener));
            }
               

            return convertView;

        }

        /// <summary>
        /// Copies the field's text into the bound speaker's Descricao on every focus change,
        /// whether focus is gained or lost, since hasFocus is not checked.
        /// </summary>
        private class PalestranteFocusListener : Java.Lang.Object, View.IOnFocusChangeListener
        {
            private SolicitacaoReembolsoPalestrantes palestrante;

            public PalestranteFocusListener(SolicitacaoReembolsoPalestrantes palestrante)
            {
                this.palestrante = palestrante;
            }

            public void OnFocusChange(View v, bool hasFocus)
            {
                palestrante.Descricao = ((CustomFormRoundedEditText)v).Text;
            }
        }

        /// <summary>
        /// Handles the delete button for one speaker; OnClick works through the controller's
        /// container and the listener.
        /// </summary>
        private class ExcluirClickListener : Java.Lang.Object, View.IOnClickListener
        {
            private ReembolsoDespesasPalestrantesListagemAdapter adapter;
            private SolicitacaoReembolsoPalestrantes palestrante;
            private global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasPalestrantesListagemActivity context;
            private List<SolicitacaoReembolsoPalestrantes> itens;
            private EventListener listener;

            public ExcluirClickListener(ReembolsoDespesasPalestrantesListagemAdapter adapter, global::com.pelnedex.crm.com.pelnedex.crm.activities.reembolsoDespesas.ReembolsoDespesasPalestrantesListagemActivity context, SolicitacaoReembolsoPalestrantes palestrante, List<SolicitacaoReembolsoPalestrantes> itens, EventListener listener)
            {
                this.adapter = adapter;
                this.context = context;
                this.palestrante = palestrante;
                this.itens = itens;
                this.listener = listener;
            }

            public void OnClick(View v)
            {
                // Asks for confirmation first; only the confirm handler acts, and the cancel
                // handler is empty.
                context.abreConfirmacao(
                   Resource.String.TXT_ATENCAO,
                   Resource.String.CRM_RDP_Confirmar_Exclusão_Palestrante,
                    async (s1, e1) =>
                    {
                        // The progress dialog stays up while the removal and the awaited listener
                        // run.
                        var tpd = new TransparentProgressDialog(context, Resource.Style.TransparentProgressDialogCustomTheme);
                        tpd.Show();
                        try
                        {
                            // List.Remove matches with Equals; if the speaker is not found,
                            // nothing is removed and the listener still runs.
                            ReembolsoDespesasController.ContainerReembolsoDespesas.Geral.Palestrantes.Remove(palestrante);
                            // Awaited with no argument, so onEvent receives its default data of 0.
                            await listener.onEvent();
                        }
                        catch (Exception erro)
                        {
                            // Errors from the removal or from the listener end here as a bottom
                            // message, so the confirm handler does not throw.
                            DCUtils.MostraMensagem(erro.Message, DCMessagePosition.Bottom);
                        }
                        finally
                        {
                            // Runs on success and on failure, so the progress dialog is always
                            // closed.
                            tpd?.Dismiss();
                        }
                    },
                    (s1, e1) => {
                    },
                    false,
                    false
                );
            }
        }

        /// <summary>
        /// Holds the card, delete button, name container and name field for one bind.
        /// </summary>
        internal class CardReembolsoPalestrantes : Java.Lang.Object { 
        public TableRow Card;

        public LinearLayout BtnExcluir;

        public LinearLayout ovLL_Palestrante;
        public CustomFormRoundedEditText ovTXT_Palestrante;

        }

        /// <summary>
        /// Implemented by the activity; the delete handler awaits onEvent after removing a speaker.
        /// </summary>
        public interface EventListener
        {
           System.Threading.Tasks.Task onEvent(int data = 0);
        }


    }
}
