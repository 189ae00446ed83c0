/*
 * Lists SolicitacaoNota notes with the creator's name, a status, the note text, a registration
 * date-time and, for notes carrying a user id, an HTML-formatted line built from the previous and
 * current user names. It keeps the constructor's list as itens, appends to it in AddAll, and reads
 * only itens in Count and GetView. Rows come from ItemLVSolicitacaoNota via the
 * ConsultaSolicitacaoHistoricoActivity's inflater, and their views are cached in a ViewHolder on
 * Tag. Each call rebinds every field and the visibility of the description line.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Text;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.sincronizacao.solicitacao;
using com.pelnedex.crm.domain.solicitacaonota;
using static Android.Widget.AdapterView;

namespace com.pelnedex.crm.adapters.solicitacao
{
    public class SolicitacaoNotaAdapter : ArrayAdapter<SolicitacaoNota>
    {
        /// <summary>
        /// Same activity type as the history adapter uses; needed here only for its LayoutInflater.
        /// </summary>
        ConsultaSolicitacaoHistoricoActivity context;

        private List<SolicitacaoNota> itens { get; set; }

        public SolicitacaoNotaAdapter(ConsultaSolicitacaoHistoricoActivity context, List<SolicitacaoNota> list) : base(context, Android.Resource.Layout.SimpleSpinnerItem, list)
        {
            this.context = context;
            this.itens = list;
        }

        public override void AddAll(System.Collections.ICollection collection)
        {
            base.AddAll(collection);
            // Both stores receive the new notes; Count and GetView read itens alone.
            this.itens.AddRange(collection.Cast<SolicitacaoNota>());
        }

        public override int Count
        {
            get
            {
                return this.itens.Count;
            }
        }

        public override long GetItemId(int position)
        {
            // The id is the position, not a note identifier.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            var item = this.itens[position];

            ViewHolder holder;

            // Inflation and view lookup happen only for a new row; a recycled row takes its holder
            // from Tag.
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = context.LayoutInflater.Inflate(Resource.Layout.ItemLVSolicitacaoNota, null);

                holder.ovTXT_UsrCriador = convertView.FindViewById<TextView>(Resource.Id.ovTXT_UsrCriador);

                holder.ovTXT_Descricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Descricao);

                holder.ovTXT_Status = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Status);
                holder.ovTXT_DataCadastro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_DataCadastro);
                holder.ovTXT_Nota = convertView.FindViewById<TextView>(Resource.Id.ovTXT_Nota);


                holder.ovTXT_ValorDescricao = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorStatus);

                holder.ovTXT_ValorStatus = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorStatus);
                holder.ovTXT_ValorDataCadastro = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorDataCadastro);
                holder.ovTXT_ValorNota = convertView.FindViewById<TextView>(Resource.Id.ovTXT_ValorNota);


                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }




            // The creator line puts the "de" string, a colon, a space and NomeUsuarioCriador into
            // a single TextView, unlike the other fields, which have separate label and value
            // views.
            holder.ovTXT_UsrCriador.Text = Application.Context.Resources.GetString(Resource.String.de) + ": " + item.NomeUsuarioCriador;

            holder.ovTXT_Status.Text = Application.Context.Resources.GetString(Resource.String.status) + ":";

            holder.ovTXT_Nota.Text = Application.Context.Resources.GetString(Resource.String.anotacao) + ":";
            holder.ovTXT_DataCadastro.Text = Application.Context.Resources.GetString(Resource.String.datacadastro) + ":";

            // Only notes with IDUsuario set show the description line; the else branch hides it so
            // a recycled row does not keep a previous note's text.
            if (item.IDUsuario.HasValue)
            {
                holder.ovTXT_Descricao.Visibility = ViewStates.Visible;
                // The mudoudeufree resource is used as a format string. Argument 0 is
                // NomeUsuarioAnterior and argument 1 is NomeUsuario, each wrapped in <b><i>.
                // Html.FromHtml turns those tags into bold italic styling, which is why
                // TextFormatted is set rather than Text.
                holder.ovTXT_Descricao.TextFormatted = Html.FromHtml(string.Format(Application.Context.Resources.GetString(Resource.String.mudoudeufree), "<b><i>" + item.NomeUsuarioAnterior + "</i></b>", "<b><i>" + item.NomeUsuario + "</i></b>"));
            }
            else
            {
                holder.ovTXT_Descricao.Visibility = ViewStates.Gone;
            }

            holder.ovTXT_ValorStatus.Text = item.DescricaoSolicitacaoStatus;
            holder.ovTXT_ValorNota.Text = item.Descricao;
            // Fixed pattern with a two-digit day and month, a four-digit year, a 24-hour hour
            // without a leading zero, and two-digit minutes.
            holder.ovTXT_ValorDataCadastro.Text = item.DataHoraCadastro.ToString("dd/MM/yyyy H:mm");



            return convertView;
        }

        /// <summary>
        /// Cached views for one note row, stored on the row's Tag.
        /// </summary>
        internal class ViewHolder : Java.Lang.Object
        {
            // LINHA 2
            internal TextView ovTXT_Descricao;

            internal TextView ovTXT_Status;
            internal TextView ovTXT_DataCadastro;
            internal TextView ovTXT_Nota;

            internal TextView ovTXT_UsrCriador;


            internal TextView ovTXT_ValorDescricao;

            internal TextView ovTXT_ValorStatus;
            internal TextView ovTXT_ValorDataCadastro;
            internal TextView ovTXT_ValorNota;

        }

    }
}
