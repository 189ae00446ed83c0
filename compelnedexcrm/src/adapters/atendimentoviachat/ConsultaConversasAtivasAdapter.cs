/*
 * Shows the list of chat conversations as rows, each with partner name, email, last-received time,
 * an unread-message badge and an optional selection checkbox. The adapter keeps its own list
 * reference, which Count and GetView read, so AddAll must append to both the base adapter and that
 * list to keep them in step. GetView reuses recycled rows through a ViewHolder stored in the row's
 * Tag. Because of that reuse, each visual property it touches is set on both branches of its
 * condition, clearing whatever a previous conversation left behind.
 */
namespace com.pelnedex.crm.adapters.atendimentoviachat
{
    using CRM.Entidades.entidades;
    using global::com.pelnedex.crm.activities.atendimentoviachat;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Widget;
    using Android.Views;

    class ConsultaConversasAtivasAdapter : ArrayAdapter<AtendimentoViaChatConversa>
    {
        /// <summary>
        ///CONTEXTO DA ACTIVITY
        /// </summary>
        private AtendimentoViaChatPrincipalActivity context;

        /// <summary>
        /// LISTA DE ITENS
        /// </summary>
        private List<AtendimentoViaChatConversa> itens { get; set; }

        /// <summary>
        /// VIEW HOLDER
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Parceiro;
            internal TextView ovTXT_Email;
            internal TextView ovTXT_Data;
            internal TextView ovTXT_QtdNaoLida;
            internal LinearLayout ovLQtdMsgNaoLidaLabel;
            internal ImageView ovIMV_Avatar;
            internal CheckBox Check;
        }

        /// <summary>
        /// Fixed at construction, it decides for every row whether the checkbox is shown and bound
        /// to the conversation's check flag.
        /// </summary>
        private bool habilitarCheckbox { get; set;}

        /// <summary>
        /// CONTRUTOR
        /// </summary>
        /// <param name="context"></param>
        /// <param name="list"></param>
        public ConsultaConversasAtivasAdapter(AtendimentoViaChatPrincipalActivity context, List<AtendimentoViaChatConversa> list, bool HabilitarCheckbox)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.itens = list;
            this.habilitarCheckbox = HabilitarCheckbox;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Also appends to the adapter's own list, since Count and GetView read itens; without
            // this the new conversations would be neither counted nor drawn.
            itens.AddRange(collection.Cast<AtendimentoViaChatConversa>());
        }

        /// <summary>
        /// CONTAGEM DOS ITENS
        /// </summary>
        public override int Count
        {
            get
            {
                return itens.Count;
            }
        }

        /// <summary>
        /// RETORNA A POSIÇÃO DO ITEM
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public override long GetItemId(int position)
        {
            // The id is just the row position, so a row's id changes when items are inserted
            // before it.
            return position;
        }

        /// <summary>
        /// MONTA A VIEW DOS ITENS
        /// </summary>
        /// <param name="position"></param>
        /// <param name="convertView"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            AtendimentoViaChatConversa item = itens[position];

            ViewHolder holder;

            // A null convertView means no recycled row is available, so the views are inflated and
            // looked up once and cached in the holder; later calls take the holder back from Tag.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(context).Inflate(Resource.Layout.item_conversa_atendimentoviachat, null, false);
                holder.ovTXT_Parceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Parceiro);
                holder.ovTXT_Email = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Email);
                holder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Data);
                holder.ovTXT_QtdNaoLida = convertView.FindViewById<TextView>(Resource.Id.ovTXT_QtdNaoLida);
                holder.ovLQtdMsgNaoLidaLabel = convertView.FindViewById<LinearLayout>(Resource.Id.ovLQtdMsgNaoLidaLabel);
                holder.ovIMV_Avatar = convertView.FindViewById<ImageView>(Resource.Id.ovIMV_Avatar);
                holder.Check = convertView.FindViewById<CheckBox>(Resource.Id.cbAtendimentoViaChat);
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Both branches set Visibility and Checked, so a reused row never keeps the check
            // state of the conversation it showed before.
            if (habilitarCheckbox) {
                holder.Check.Visibility = ViewStates.Visible;
                holder.Check.Checked = item.check;
            }
            else
            {
                holder.Check.Visibility = ViewStates.Gone;
                holder.Check.Checked = false;
            }


            if (item.DataUltimaMensagemRecebida != null)
            {
                // Shows only the time when the last message arrived today, and otherwise the date
                // as day/month/year; a null date empties the field so a recycled row shows no
                // stale value.
                holder.ovTXT_Data.Text = (item.DataUltimaMensagemRecebida.Value.Date == System.DateTime.Now.Date) ? item.DataUltimaMensagemRecebida.Value.ToLongTimeString() : item.DataUltimaMensagemRecebida.Value.ToString("dd/MM/yyyy");
            }
            else
            {
                holder.ovTXT_Data.Text = "";
            }
            holder.ovTXT_Parceiro.Text = item.ParceiroNome;
            holder.ovTXT_Email.Text = item.Email;
            holder.ovTXT_QtdNaoLida.Text = item.MsgNaoLidas.ToString();
            // Zero unread hides the badge and greys the date, while any other count paints the
            // date green and shows the badge.
            if (Convert.ToInt32(item.MsgNaoLidas) == 0)
            {
                holder.ovLQtdMsgNaoLidaLabel.Visibility = ViewStates.Gone;
                holder.ovTXT_QtdNaoLida.Left = 7;
                holder.ovTXT_Data.SetTextColor(Color.Gray);
            }
            else
            {
                holder.ovTXT_Data.SetTextColor(Color.ParseColor("#01DF01"));
                // Counts above 99 are capped in the badge text, so 150 unread shows as 99+ while
                // 99 still shows as 99.
                if (Convert.ToInt32(item.MsgNaoLidas) > 99)
                {
                    holder.ovTXT_QtdNaoLida.Text = "99+";
                }
                holder.ovLQtdMsgNaoLidaLabel.Visibility = ViewStates.Visible;
            }

            return convertView;
        }
    }
}
