/*
 * Lists mail messages for a status chosen in a spinner, with an optional date filter that starts
 * one month before today. Any change of status or date, and any return from a child screen, runs
 * atualizaListaMensagens. That method picks a repository query by matching the status text and
 * rebinds the list. Tapping a message opens ConsultaMensagemActivity with the ids as strings plus
 * the status text and sender, and the menu's new action opens MensagemActivity with id 0.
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
    using global::com.pelnedex.crm.contracts.correiomensagem;
    using global::com.pelnedex.crm.domain.correiomensagem;
    using global::com.pelnedex.crm.domain.consulta;
    using global::com.pelnedex.crm.utils;
    using global::com.pelnedex.crm.utils.componentes;
    using CRM.DAO;
    using System;
    using System.Collections.Generic;

    [Activity(Label = "CorreioMensagemActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class CorreioMensagemActivity : CRMActivity
    {
        /// <summary>
        /// Spinner options built from the status string array. The descricao of the selected entry
        /// decides the query and is passed on to the detail screen.
        /// </summary>
        List<Item> list = new List<Item>();
        private bool orderByDesc = true;
        /// <summary>
        /// Date filter handed to every repository query; it becomes null after the picker is
        /// cancelled.
        /// </summary>
        public DateTime? dateDialog;

        ICorreioMensagemRepository _rep = CorreioMensagemRepository.Instance;

        EditText ovDate_Data => FindViewById<EditText>(Resource.Id.CorreioMensagem_ovDate_Data);
        Spinner CorreioMensagem_ovCMB_Status => FindViewById<Spinner>(Resource.Id.CorreioMensagem_ovCMB_Status);

        public CorreioMensagemActivity() : base(Resource.String.correiomensagem_telapesquisa_titulo, "", true, false)
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (FechandoActivity()) { return; }
            SetContentView(Resource.Layout.correiomensagem_lista);
            DateTime dtAtual = Contexto.Instance.DataHoraAtual;
            // The time of day is dropped before a month is subtracted. AddMonths clamps the day,
            // so the 31st of a month becomes the 30th when the previous month has 30 days.
            DateTime hoje = new DateTime(dtAtual.Year, dtAtual.Month, dtAtual.Day);
            DateTime dateInicial = hoje.AddMonths(-1);
            dateDialog = dateInicial;

            // Options keep the order of the string array, and their texts must equal the status
            // strings compared in atualizaListaMensagens.
            if (list.Count == 0)
            {
                foreach (string item in Resources.GetStringArray(Resource.Array.correiomensagem_status_opcoes))
                {
                    list.Add(new Item() { descricao = item });
                }
            }

            // Shown in the current culture's short date format, which the picker handler later
            // parses back.
            ovDate_Data.Text = dateDialog.HasValue ? dateDialog.Value.ToString("d") : null;
            ovDate_Data.Click += CorreioMensagem_ovDate_Data_Click;
            CorreioMensagem_ovCMB_Status.ItemSelected += CorreioMensagem_ovCMB_Status_ItemSelected;
            // No messages are loaded here; the first query runs when the spinner reports its
            // selection to the ItemSelected handler.
            CorreioMensagem_ovCMB_Status.Adapter = this.getArrayAdapter(list);

            ListView ovListMensagens = FindViewById<ListView>(Resource.Id.ovLV_MensagemList);
            ovListMensagens.ItemClick += ovListMensagens_ItemClick;
        }

        private void CorreioMensagem_ovDate_Data_Click(object sender, EventArgs e)
        {
            // Starts the picker at the date in the field, or at the current time when the text
            // does not parse.
            DateTime dataAtual = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            DateTime data = dataAtual;
            DatePickerDialog dataPicker = new DatePickerDialog(this, delegate (object picker, DatePickerDialog.DateSetEventArgs arg)
            {
                data = arg.Date;
            }, dataAtual.Year, dataAtual.Month - 1, dataAtual.Day);
            dataPicker.SetButton(GetString(Resource.String.dialog_okay), delegate
            {
                // OK reads the picker's current date directly, sets the filter and reloads with
                // the selected status.
                ovDate_Data.Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                dateDialog = dataPicker.DatePicker.DateTime;
                atualizaListaMensagens(CorreioMensagem_ovCMB_Status.SelectedItemPosition);
            });
            dataPicker.SetButton2(GetString(Resource.String.dialog_cancelar), delegate
            {
                (sender as EditText).Text = "";
                dateDialog = null;
                atualizaListaMensagens(CorreioMensagem_ovCMB_Status.SelectedItemPosition);
            });
            dataPicker.Show();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) { return false; }
            MenuInflater.Inflate(Resource.Menu.menu_cadastro, menu);
            menu.FindItem(Resource.Id.action_nova).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.action_nova)
            {
                Intent intent = new Intent(this, typeof(MensagemActivity));
                intent.PutExtra("idCorreioMensagem", 0);
                StartActivityForResult(intent, 0);
            }
            return base.OnOptionsItemSelected(item);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // The result is overwritten with Ok before base is called, and the list reloads
            // whatever the child screen returned.
            resultCode = Result.Ok;
            base.OnActivityResult(requestCode, resultCode, data);

            atualizaListaMensagens(CorreioMensagem_ovCMB_Status.SelectedItemPosition);
        }

        public override void OnBackPressed()
        {
            // Reports Ok to the screen that opened this one.
            SetResult(Result.Ok);
            base.OnBackPressed();
        }

        private void CorreioMensagem_ovCMB_Status_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            atualizaListaMensagens(e.Position);
        }

        private void ovListMensagens_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            CorreioMensagem itemSelecionado = e.Parent.GetItemAtPosition(e.Position).Cast<CorreioMensagem>();
            Intent intent = new Intent(this, typeof(ConsultaMensagemActivity));
            // Ids are sent as strings, and ConsultaMensagemActivity parses them with
            // Convert.ToInt64.
            intent.PutExtra("idCorreioMensagem", itemSelecionado.idCorreioMensagem.ToString());
            intent.PutExtra("idCorreioMensagemUsuario", itemSelecionado.idCorreioMensagemUsuario.ToString());
            // The text of the current spinner entry drives the edit and delete rules on the detail
            // screen.
            intent.PutExtra("statusMensagem", list[CorreioMensagem_ovCMB_Status.SelectedItemPosition].descricao);
            intent.PutExtra("remetente", itemSelecionado.usuario_nome);
            DroidUtils.AbreActivity(intent, 0);
        }

        private void atualizaListaMensagens(int position)
        {
            LinearLayout semregistro = FindViewById<LinearLayout>(Resource.Id.ovEMPTY);
            ListView ovListMensagens = FindViewById<ListView>(Resource.Id.ovLV_MensagemList);
            List<CorreioMensagem> listCorreioMensagem = null;
            // Chooses among three repository queries, each filtered by dateDialog, by comparing
            // the option text with the inbox, sent and outbox strings. listCorreioMensagem is
            // assigned only in these branches.
            if (list[position].descricao.Equals(Resources.GetString(Resource.String.correiomensagem_status_entrada)))
            {
                listCorreioMensagem = _rep.findCorreioMensagemEntrada(dateDialog);
            }
            else if (list[position].descricao.Equals(Resources.GetString(Resource.String.correiomensagem_status_enviada)))
            {
                listCorreioMensagem = _rep.findCorreioMensagemEnviadas(dateDialog);
            }
            else if (list[position].descricao.Equals(Resources.GetString(Resource.String.correiomensagem_status_saida)))
            {
                listCorreioMensagem = _rep.findCorreioMensagemSaida(dateDialog);
            }

            // When the query returns nothing, the adapter is cleared and the empty view is shown.
            if (listCorreioMensagem.Count > 0)
            {
                ovListMensagens.Adapter = new CorreioMensagemAdapter(this, listCorreioMensagem);
                semregistro.Visibility = ViewStates.Gone;
            }
            else
            {
                ovListMensagens.Adapter = null;
                semregistro.Visibility = ViewStates.Visible;
            }
        }
    }
}
