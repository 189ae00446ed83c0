namespace com.pelnedex.crm.adapters.atendimentoviachat
{
    using System.Collections.Generic;
    using System.Linq;

    using Android.App;
    using Android.Content;
    using Android.Graphics;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using CRM.Entidades.entidades;
    using global::com.pelnedex.crm.activities.atendimentoviachat;


    public class MensagensAtendimentoViaChatAdapter : ArrayAdapter<AtendimentoViaChatMensagem>
    {
        /// <summary>
        ///CONTEXTO DA ACTIVITY
        /// </summary>
        private ConversaAtendimentoViaChatActivity context;

        /// <summary>
        /// LISTA DE ITENS
        /// </summary>
        private List<AtendimentoViaChatMensagem> itens { get; set; }

        /// <summary>
        /// Filled only by GetView as rows are drawn, so it holds messages already displayed, with
        /// repeats when a row is drawn more than once; AddAll matches against it by IDMsgServidor.
        /// </summary>
        private List<AtendimentoViaChatMensagem> TodosItens { get; set; } = new List<AtendimentoViaChatMensagem>();

        /// <summary>
        /// VIEW HOLDER
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            internal TextView ovTXT_Data;

            internal TextView ovTXT_EmailParceiro;
            internal TextView ovTXT_MensagemParceiro;
            internal TextView ovTXT_HoraMensagemParceiro;

            internal TextView ovTXT_EmailConsultor;
            internal TextView ovTXT_MensagemConsultor;
            internal TextView ovTXT_HoraMensagemConsultor;

            internal TableRow tableRowData;

            internal LinearLayout ovL_MensagemParceiro;
            internal LinearLayout ovL_MensagemConsultor;
        }

        /// <summary>
        /// Receives the date of every message whose row shows a day header.
        /// </summary>
        private List<System.DateTime> ListDataMensens;
        private System.DateTime UltimaData ;

        /// <summary>
        /// CONTRUTOR
        /// </summary>
        /// <param name="context"></param>
        /// <param name="list"></param>
        public MensagensAtendimentoViaChatAdapter(ConversaAtendimentoViaChatActivity context, List<AtendimentoViaChatMensagem> list)
            : base(context, Android.Resource.Layout.SimpleListItem1, list)
        {
            this.context = context;
            this.ListDataMensens = new List<System.DateTime>();
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            var asd = collection.Cast<AtendimentoViaChatMensagem>();
            var lista = new List<AtendimentoViaChatMensagem>();
            foreach (var item in asd)
            {
                if (!TodosItens.Any(x => x.IDMsgServidor == item.IDMsgServidor))
                {
                    lista.Add(item);
                }
            }

            itens.AddRange(lista);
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
            AtendimentoViaChatMensagem item = itens[position];

            // convertView is ignored and a new row is inflated and bound each time, so no state
            // carries over from a previously shown message.
            ViewHolder holder = new ViewHolder();
            convertView = context.LayoutInflater.Inflate(Resource.Layout.item_mensagem_atendimentoviachat, null);


            holder.ovL_MensagemParceiro = convertView.FindViewById<LinearLayout>(Resource.Id.ovL_MensagemParceiro);
            holder.ovL_MensagemConsultor = convertView.FindViewById<LinearLayout>(Resource.Id.ovL_MensagemConsultor);
            holder.tableRowData = convertView.FindViewById<TableRow>(Resource.Id.tableRowData);
            holder.ovTXT_Data = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Data);
            holder.ovTXT_EmailParceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_EmailParceiro);
            holder.ovTXT_MensagemParceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_MensagemParceiro);
            holder.ovTXT_HoraMensagemParceiro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_HoraMensagemParceiro);
            holder.ovTXT_EmailConsultor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_EmailConsultor);
            holder.ovTXT_MensagemConsultor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_MensagemConsultor);
            holder.ovTXT_HoraMensagemConsultor = convertView.FindViewById<TextView>(Resource.Id.ovTXT_HoraMensagemConsultor);
            convertView.Tag = holder;
            // Every row is rotated by 180 degrees as it is created.
            convertView.Rotation = 180;
            TodosItens.Add(item);

            // A day header appears on the last message in itens and on any message whose next
            // neighbour has a different date, which means once per run of same-day messages, on
            // that run's last item. For days 3, 3, 4 at positions 0, 1 and 2, headers go on
            // positions 1 and 2.
            if (position == itens.Count - 1)
            {
                holder.tableRowData.Visibility = ViewStates.Visible;
                // The full date is written in Brazilian Portuguese form. It is then replaced by
                // "Ontem" when it is yesterday's date and by "Hoje" when it is today's.
                holder.ovTXT_Data.Text = item.DataMensagem.ToString("dd \"de\" MMMM \"de\" yyyy", new System.Globalization.CultureInfo("pt-BR"));
                ListDataMensens.Add(item.DataMensagem);
                if (System.DateTime.Now.AddDays(-1).Date == item.DataMensagem.Date)
                {
                    holder.ovTXT_Data.Text = "Ontem";
                }
                if (System.DateTime.Now.Date == item.DataMensagem.Date)
                {
                    holder.ovTXT_Data.Text = "Hoje";
                }
            }
            else
            {
                // The following position always exists here, because the last position was handled
                // in the branch above.
                if (itens[position+1].DataMensagem.Date != item.DataMensagem.Date)
                {
                    holder.tableRowData.Visibility = ViewStates.Visible;
                    holder.ovTXT_Data.Text = item.DataMensagem.ToString("dd \"de\" MMMM \"de\" yyyy", new System.Globalization.CultureInfo("pt-BR"));
                    ListDataMensens.Add(item.DataMensagem);
                    if (System.DateTime.Now.AddDays(-1).Date == item.DataMensagem.Date)
                    {
                        holder.ovTXT_Data.Text = "Ontem";
                    }
                    if (System.DateTime.Now.Date == item.DataMensagem.Date)
                    {
                        holder.ovTXT_Data.Text = "Hoje";
                    }
                }
                else
                {
                    holder.tableRowData.Visibility = ViewStates.Gone;
                }
            }


            // System messages hide both bubbles and their times, and reuse the date header row to
            // show the message text, overriding whatever header the date logic set.
            if (item.Origem == CRM.Entidades.enums.AtendimentoViaChat.EOrigemMensagemAtendimentoViaChat.Sistema)
            {
                holder.ovL_MensagemConsultor.Visibility = ViewStates.Gone;
                holder.ovTXT_HoraMensagemConsultor.Visibility = ViewStates.Gone;
                holder.ovL_MensagemParceiro.Visibility = ViewStates.Gone;
                holder.ovTXT_HoraMensagemParceiro.Visibility = ViewStates.Gone;
                holder.tableRowData.Visibility = ViewStates.Visible;
                holder.ovTXT_Data.Text = item.Mensagem;
            }
            else if (item.Origem == CRM.Entidades.enums.AtendimentoViaChat.EOrigemMensagemAtendimentoViaChat.Parceiro ||
                 item.IDUsuario != CRM.DAO.Contexto.Instance.IDUsuario)
            {
                // Messages from the partner, or from any user other than the one in
                // Contexto.Instance, go in the partner bubble; only the signed-in user's own
                // messages reach the consultant bubble below.
                holder.ovL_MensagemParceiro.Visibility = ViewStates.Visible;
                holder.ovL_MensagemConsultor.Visibility = ViewStates.Gone;
                holder.ovTXT_HoraMensagemConsultor.Visibility = ViewStates.Gone;
                holder.ovTXT_EmailParceiro.Text = item.Email;
                holder.ovTXT_MensagemParceiro.Text = item.Mensagem;
                holder.ovTXT_HoraMensagemParceiro.Text = item.DataMensagem.ToLongTimeString();
                // When the sender email is longer than the message, the text is padded with spaces
                // to the email length plus 3. For example, a 20-character email and the message
                // "ok" give a 23-character text, longer than the email line.
                if (item.Email.Length > item.Mensagem.Length)
                {
                    holder.ovTXT_MensagemParceiro.Text = item.Mensagem.PadRight(item.Email.Length + 3, ' ');
                }
            }
            else
            {
                holder.ovL_MensagemConsultor.Visibility = ViewStates.Visible;
                holder.ovL_MensagemParceiro.Visibility = ViewStates.Gone;
                holder.ovTXT_HoraMensagemParceiro.Visibility = ViewStates.Gone;
                holder.ovTXT_EmailConsultor.Text = item.EmailUsuario;
                holder.ovTXT_MensagemConsultor.Text = item.Mensagem;
                holder.ovTXT_HoraMensagemConsultor.Text = item.DataMensagem.ToLongTimeString();
                // Same padding for the consultant bubble, but with 12 extra spaces, so a
                // 20-character address pads a shorter message to 32 characters.
                if (item.EmailUsuario.Length > item.Mensagem.Length)
                {
                    holder.ovTXT_MensagemConsultor.Text = item.Mensagem.PadRight(item.EmailUsuario.Length + 12, ' ');
                }
            }


            return convertView;
        }
    }
}
