/*
 * Shows the user's agenda entries for one day, filtered by a status chosen in a spinner. A tap on
 * the date field opens a date picker, and its OK and clear buttons refresh the list, as does
 * picking a status. Each refresh builds a filter for the spinner position, awaits the agenda
 * repository and binds the result to the list. Tapping an entry opens AgendaActivity for its id.
 * The add menu item opens PlanejamentoAgendaActivity with the current date text, and coming back
 * from it refreshes the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.DAO;
using com.pelnedex.crm.adapters.planejamentoagenda;
using com.pelnedex.crm.arquitetura.repository.agenda;
using com.pelnedex.crm.contracts.agenda;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.consulta;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;

namespace com.pelnedex.crm.activities.planejamentoagenda
{
    [Activity(Label = "ConsultaPlanejamentoAgendaActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation)]
    public class ConsultaPlanejamentoAgendaActivity : CRMActivity
    {
        /// <summary>
        /// These view properties call FindViewById on every access, so each use looks the view up
        /// again in the current layout.
        /// </summary>
        private ListView ovLV_Agenda { get { return FindViewById<ListView>(Resource.Id.consultaAgenda_LV_Agenda); } }
        private EditText ovTXT_Data { get { return FindViewById<EditText>(Resource.Id.consultaAgenda_Txt_Data); } }
        private Spinner ovSP_Status { get { return FindViewById<Spinner>(Resource.Id.consultaAgenda_Status); } }
        /// <summary>
        /// Replaced by a new list on every refresh.
        /// </summary>
        private List<Agenda> agendaList;

        private List<Item> list = new List<Item>();

        private IAgendaRepository repAgenda = AgendaRepository.Instance;
        public Int64? idAgenda;
        /// <summary>
        /// Spinner position that picks the status filter in AtualizaAgenda, from 0 to 3.
        /// </summary>
        private long idStatus = 0;
        /// <summary>
        /// Static, so every instance of this screen shares it; the picker callbacks write it, but
        /// AtualizaAgenda reads the date from the text field instead.
        /// </summary>
        public static DateTime? dataselecionada = null;
        public ConsultaPlanejamentoAgendaActivity() : base(Resource.Layout.tela_consulta_agenda, "", true, false)
        {
            Log("Construtor da ConsultaAgendaActivity");
        }
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
            // When FechandoActivity returns true, the rest of the setup is skipped.
            if (FechandoActivity())
            {
                return;
            }
            SetContentView(Resource.Layout.padrao_frame);
            ovLV_Agenda.ItemClick += ConsultaAgenda_LV_Agenda_ItemClick;
            ovTXT_Data.Click += ovTXT_Data_Click;
            // The field starts on the current date, so the first query is for today.
            ovTXT_Data.Text = Contexto.Instance.DataHoraAtual.ToShortDateString();


            // The handler is attached before the adapter is set.
            ovSP_Status.ItemSelected += ConsultaAgenda_Status_ItemSelected;
            ArrayAdapter ca1 = ArrayAdapter.CreateFromResource(this, Resource.Array.consultaAgenda_Status, Android.Resource.Layout.SimpleSpinnerItem);
            ca1.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            ovSP_Status.Adapter = ca1;

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
            {
                return false;
            }
            this.MenuInflater.Inflate(Resource.Menu.menu_add_itens_e_salvar, menu);
            // The menu layout is shared, so the add item is made visible explicitly.
            menu.FindItem(Resource.Id.adicionar_item_alterar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        private void ConsultaAgenda_LV_Agenda_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // The item at the tapped position is read back as an Agenda, and its id is sent as a
            // string extra.
            var value = e.Parent.GetItemAtPosition(e.Position).Cast<Agenda>();
            // Cria a global::Android.Content.Intent pra chamar a próxima tela
            var it = new Intent(this, typeof(global::com.pelnedex.crm.activities.agenda.AgendaActivity));
            it.PutExtra("idAgenda", value.idAgenda.ToString());
            DroidUtils.AbreActivity(it, 0, null);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.adicionar_item_alterar)
            {
                Intent itt = new Intent(this, typeof(PlanejamentoAgendaActivity));
                itt.PutExtra("dataAgenda", this.ovTXT_Data.Text);
                // Request code 0; OnActivityResult refreshes the list whatever code comes back.
                StartActivityForResult(itt, 0);
            }
            return base.OnOptionsItemSelected(item);
        }
        private void ovTXT_Data_Click(object sender, EventArgs e)
        {
            // Seeds the picker from the field text, falling back to the current date when the text
            // is empty or does not parse.
            dataselecionada = ((EditText)sender).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            EventHandler<DatePickerDialog.DateSetEventArgs> d = (object picker, DatePickerDialog.DateSetEventArgs arg) =>
            {
                dataselecionada = arg.Date;
            };
            // DatePickerDialog months are zero-based, so March (3) is passed as 2.
            var dataPicker = new DatePickerDialog(this, d, dataselecionada.Value.Year, dataselecionada.Value.Month - 1, dataselecionada.Value.Day);
            // OK reads the picker directly, writes the short date into the field and then
            // refreshes; the date-set callback above only updates dataselecionada.
            dataPicker.SetButton(GetString(Resource.String.TXT_OK), (s1, s2) =>
            {
                var dat = dataPicker.DatePicker.DateTime;
                ((EditText)sender).Text = dat.Date.ToShortDateString();
                dataselecionada = dat.Date;

                this.AtualizaAgenda();
            });

            // Clearing empties the field, so the next refresh finds no parsable date and passes a
            // null date to the repository.
            dataPicker.SetButton2(GetString(Resource.String.TXT_LIMPAR), (s1, s2) =>
            {
                dataselecionada = null;
                (sender as EditText).Text = "";
                AtualizaAgenda();
            });

            dataPicker.Show();
        }

        private void ConsultaAgenda_Status_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The position maps to a filter: 0 all, 1 pending (neither realized nor cancelled,
            // with null counted as not set), 2 realized, 3 cancelled.
            idStatus = e.Position;
            AtualizaAgenda();
        }

        private async void AtualizaAgenda()
        {

            var ovEmptyMessage = FindViewById<LinearLayout>(Resource.Id.EmptyMessage);

            DateTime? data = ovTXT_Data.Text.ParseDateTime();
            // A parsed date is formatted as year-month-day for the query; an empty or unparsable
            // field gives null.
            string _dataselecionada = data.HasValue ? data.Value.ToString("yyyy-MM-dd") : null;

            // Reset first, so a status outside 0 to 3 leaves an empty list and the Count check
            // below still works.
            agendaList = new List<Agenda>();

            // The progress indicator stays visible across the awaited query.
            SetProgressBarIndeterminateVisibility(true);

            switch (idStatus)
            {
                case 0:
                    // Each case passes an extra condition fragment to the repository; the empty
                    // string means no status filter.
                    agendaList = await repAgenda.findAgendaDoUsuarioAsync(string.Empty, _dataselecionada, DCEnums.TipoBuscaAgenda.do_dia);
                    break;
                case 1:
                    agendaList = await repAgenda.findAgendaDoUsuarioAsync(" AND (REALIZADA IS NULL OR REALIZADA = 0) AND (CANCELADA IS NULL OR CANCELADA = 0) ", _dataselecionada, DCEnums.TipoBuscaAgenda.do_dia);
                    break;
                case 2:
                    agendaList = await repAgenda.findAgendaDoUsuarioAsync(" AND REALIZADA = 1 ", _dataselecionada, DCEnums.TipoBuscaAgenda.do_dia);
                    break;
                case 3:
                    agendaList = await repAgenda.findAgendaDoUsuarioAsync(" AND CANCELADA = 1 ", _dataselecionada, DCEnums.TipoBuscaAgenda.do_dia);
                    break;
            }

            SetProgressBarIndeterminateVisibility(false);
            // This local lookup hides the property of the same name.
            var ovLV_Agenda = FindViewById<ListView>(Resource.Id.consultaAgenda_LV_Agenda);
            // When the result is empty the list is given an empty adapter and the empty message
            // is shown.
            if (agendaList.Count > 0)
            {
                ovLV_Agenda.Adapter = new ConsultaPlanejamentoAgendaAdapter(this, agendaList);
                ovEmptyMessage.Visibility = ViewStates.Gone;
            }
            else
            {
                ovLV_Agenda.Adapter = new ConsultaPlanejamentoAgendaAdapter(this, agendaList);
                ovEmptyMessage.Visibility = ViewStates.Visible;
            }

        }

        /// <summary>
        /// Any return, whatever the request or result code, reloads the list, so entries added on
        /// the planning screen appear.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            AtualizaAgenda();
        }

        public override void OnBackPressed()
        {
            // The result is set to Ok before going back, so the calling screen receives Ok.
            SetResult(Android.App.Result.Ok);
            base.OnBackPressed();
        }
    }
}
