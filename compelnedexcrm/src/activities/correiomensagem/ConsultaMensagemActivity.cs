/*
 * Shows one mail message read-only. The list screen passes four string extras: the message id, the
 * per-user message id, the status text and the sender name. PreencheTela fills the recipients,
 * subject and HTML-rendered body, and SetStatusMensagem then stamps the per-user record with the
 * current time. The status text is compared with localized resource strings. It decides whether
 * the recipient field shows the sender instead of the recipients, and which menu actions go
 * through: edit only for outbox, delete only when the message is neither inbox nor sent.
 */
namespace com.pelnedex.crm.activities.correiomensagem
{
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Views;
    using Android.Widget;
    using global::com.pelnedex.crm.adapters.correiomensagem;
    using global::com.pelnedex.crm.arquitetura.cm.geral;
    using global::com.pelnedex.crm.arquitetura.repository.correiomensagem;
    using global::com.pelnedex.crm.arquitetura.repository.grupousuario;
    using global::com.pelnedex.crm.arquitetura.repository.usuario;
    using global::com.pelnedex.crm.contracts.correiomensagem;
    using global::com.pelnedex.crm.contracts.grupousuario;
    using global::com.pelnedex.crm.contracts.usuario;
    using global::com.pelnedex.crm.domain.correiomensagem;
    using global::com.pelnedex.crm.domain.consulta;
    using global::com.pelnedex.crm.domain.grupousuario;
    using global::com.pelnedex.crm.domain.usuario;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.componentes;
    using CRM.DAO;
    using Java.Lang;
    using System;
    using System.Linq;
    using ICharSequence = Java.Lang.ICharSequence;

    [Activity(Label = "ConsultaMensagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaMensagemActivity : CRMActivity
    {
        /// <summary>
        /// Null until PreencheTela finds the message, and stays null when no record matches the two
        /// ids.
        /// </summary>
        CorreioMensagem correioMensagem;
        /// <summary>
        /// Passed by ref to abreConfirmacao when the delete confirmation is built.
        /// </summary>
        AlertDialog.Builder builder;

        EditText ovTXT_Destinatarios => FindViewById<EditText>(Resource.Id.ovTXT_Destinatarios);
        TextView ovTV_Destinatarios => FindViewById<TextView>(Resource.Id.ovTV_Destinatarios);
        EditText ovTXT_Assunto => FindViewById<EditText>(Resource.Id.ovTXT_Assunto);
        EditText ovTXT_Mensagem => FindViewById<EditText>(Resource.Id.ovTXT_Mensagem);

        string remetente;
        /// <summary>
        /// Filled from the extra in OnCreate and passed with IDCorreioMensagem to the lookup in
        /// PreencheTela.
        /// </summary>
        long? IDCorreioMensagemUsuario;
        long IDCorreioMensagem;


        CorreioMensagemRepository correioMensagemDAO = CorreioMensagemRepository.Instance;
        /// <summary>
        /// Status text from the list screen's spinner entry. It is compared by equality with the
        /// localized status strings, so both must come from the same resources to match.
        /// </summary>
        string statusMensagem = "";

        public ConsultaMensagemActivity() : base(Resource.String.correiomensagem_telaconsulta_titulo, "", false, false)
        {

        }


        /// <summary>
        /// Records the current time on the per-user message row; it does nothing when PreencheTela
        /// found no message.
        /// </summary>
        void SetStatusMensagem()
        {
            if (correioMensagem == null) { return; }
            correioMensagemDAO.updateCorreioMensagemUsuario(correioMensagem.idCorreioMensagemUsuario, Contexto.Instance.DataHoraAtual);
        }



        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) { return; }
            SetContentView(Resource.Layout.correiomensagem_consulta);

            // The ids arrive as strings and are parsed here; Convert.ToInt64 throws a
            // FormatException on non-numeric text.
            IDCorreioMensagem = Convert.ToInt64(Intent.Extras.GetString("idCorreioMensagem"));
            IDCorreioMensagemUsuario = Convert.ToInt64(Intent.Extras.GetString("idCorreioMensagemUsuario"));
            statusMensagem = Intent.Extras.GetString("statusMensagem");
            remetente = Intent.Extras.GetString("remetente");

            PreencheTela();
            // The message is stamped with the current time only after the screen is filled, and
            // only when a message was found for the ids.
            SetStatusMensagem();
        }

        public void PreencheTela()
        {
            // Looks up the message for this pair of ids. Every field below is filled only when it
            // exists, so a missing record leaves the screen blank.
            correioMensagem = correioMensagemDAO.findCorreioMensagemUsuario(IDCorreioMensagem, IDCorreioMensagemUsuario);

            if (correioMensagem != null)
            {
                // All recipient rows of the message; they are used for the name list only when the
                // status is not inbox.
                var destinatarios = correioMensagemDAO.findCorreioMensagemUsuario(IDCorreioMensagem);

                // For an inbox message the label changes and the field shows the single sender
                // name passed by the list screen, not the recipients.
                if (statusMensagem.Equals(GetString(Resource.String.correiomensagem_status_entrada)))
                {
                    ovTV_Destinatarios.Text = GetString(Resource.String.correiomensagem_remetentes);
                    ovTXT_Destinatarios.Text = remetente;
                }
                else {
                    // Joins recipient names with a comma and a space, so rows named A and B give
                    // "A, B".
                    ovTXT_Destinatarios.Text = string.Join(", ", destinatarios.Select((CorreioMensagemUsuario usu) => { return usu.nome; }));
                }

                ovTXT_Assunto.Text = correioMensagem.assunto;

                // Newlines become <br /> because Html.FromHtml treats a plain newline as
                // whitespace. The next two replacements turn "& lt;" and "& gt;" into angle
                // brackets, so stored text "& lt;b& gt;x" renders as a bold x. The result is
                // written back into correioMensagem.mensagem.
                correioMensagem.mensagem = correioMensagem.mensagem.Replace("\n", "<br />");
                correioMensagem.mensagem = correioMensagem.mensagem.Replace("& lt;", "<");
                correioMensagem.mensagem = correioMensagem.mensagem.Replace("& gt;", ">");

                ovTXT_Mensagem.TextFormatted = (Android.Text.Html.FromHtml(correioMensagem.mensagem));
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.menu_cadastro, menu);
            // Edit and delete are always shown; the status rules are applied only when an item is
            // tapped.
            menu.FindItem(Resource.Id.action_editar).SetVisible(true);
            menu.FindItem(Resource.Id.action_deletar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_editar:
                    // Only outbox messages can be edited. They open in MensagemActivity with both
                    // ids narrowed to int extras, and any other status shows a notice instead.
                    if (statusMensagem.Equals(GetString(Resource.String.correiomensagem_status_saida)))
                    {
                        Intent intent = new Intent(this, typeof(MensagemActivity));
                        intent.PutExtra("idCorreioMensagem", (int)correioMensagem.idCorreioMensagem);
                        intent.PutExtra("idCorreioMensagemUsuario", (int)correioMensagem.idCorreioMensagemUsuario);
                        StartActivityForResult(intent, 0);
                    }
                    else {
                        DCUtils.MostraMensagem(Resource.String.correiomensagem_mensagem_status, Resource.String.correiomensagem_exclusao_saida, DCMessagePosition.Bottom);
                    }
                    break;

                case Resource.Id.action_deletar:
                    // Inbox and sent messages cannot be deleted; any other status asks for
                    // confirmation first.
                    if ((statusMensagem == GetString(Resource.String.correiomensagem_status_entrada)) || (statusMensagem == GetString(Resource.String.correiomensagem_status_enviada)))
                    {
                        DCUtils.MostraMensagem(Resource.String.correiomensagem_mensagem_status, Resource.String.correiomensagem_exclusao_enviada_recebida, DCMessagePosition.Bottom);
                    }
                    else {

                        abreConfirmacao(ref builder, Resource.String.dialog_okay, Resource.String.dialog_mensagem_exclusao_correiomensagem,
                        (s1, e1) =>
                         {
                             // Deletes by message id and closes the screen; the negative button
                             // leaves everything as it is.
                             correioMensagemDAO.deleteCorreioMensagem(correioMensagem.idCorreioMensagem);
                             this.Finish();
                         },
                        (s1, e1) =>
                        {
                            return;
                        }, false, false);
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }


    }
}
