/*
 * Shows a searchable list of Obra records from ObraRepository, filtered by the date field and the
 * description field, and opens ObraActivity to add or edit one. Every refresh goes through
 * PreencheListObra. It calls SelecionaRegistrosAsync and builds an ObraAdapter; above 40 rows it
 * wraps that adapter in InfinitoAdapterAsync, fed with the same query method and its parametros.
 * Refreshes run on first load, after a date is picked or cleared, after the one-second timer
 * started by typing fires, and whenever a child activity returns.
 */
using Android;
using Android.OS;
using Android.App;
using Android.Text;
using Android.Views;
using Android.Content;
using Android.Widget;

using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Java.Interop;

using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.adapters.obra;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obra;
using com.pelnedex.crm.utils;
using ClientRocket = com.pelnedex.crm;

namespace com.pelnedex.crm.activities.obra
{
    [Activity(Label = "ConsultaObraActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class ConsultaObraActivity : CRMActivity
    {
        public ConsultaObraActivity() : base(
            _layout: ClientRocket.Resource.String.Obras,
            _titulo: string.Empty,
            _habilitaMenu: false,
            _habilitaFotos: false)
        { }

        #region Object[]   
        /// <summary>
        /// Last arguments given to SelecionaRegistrosAsync. It becomes { 0 } when none are passed,
        /// and the current array is handed to InfinitoAdapterAsync when that adapter is built.
        /// </summary>
        object[] parametros;
        #endregion

        #region Android.Widget
        private LinearLayout ovLL_Parent { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.linearLayoutPrincipal); } }
        private ListView ovLV_Obras { get { return FindViewById<ListView>(ClientRocket.Resource.Id.listViewObra); } }
        private EditText ovTXT_Data { get { return FindViewById<EditText>(ClientRocket.Resource.Id.textInputEditText_obra_data); } }
        private EditText ovTXT_Descricao { get { return FindViewById<EditText>(ClientRocket.Resource.Id.edtBusca); } }
        private LinearLayout empty { get { return FindViewById<LinearLayout>(ClientRocket.Resource.Id.emptyListView); } }
        #endregion

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Leaves before SetContentView when the base class reports the activity is closing, so
            // no layout, query or listener is set up.
            if (FechandoActivity())
                return;            

            SetContentView(ClientRocket.Resource.Layout.ObraLista);
            SetProgressBarIndeterminateVisibility(true);

            // Listeners are attached only after this first load finishes, so taps and typing
            // during the load reach no handler.
            await PreencheListObra();

            SetProgressBarIndeterminateVisibility(false);

            ovTXT_Data.Click += OvTXT_Data_Click;
            ovLV_Obras.ItemClick += OvLV_Obras_ItemClick;
            ovTXT_Descricao.TextChanged += OvTXT_Descricao_TextChanged;

            timerConsulta.Interval = 1000;
            // The Elapsed handler stops the timer before reloading; otherwise a default AutoReset
            // timer would keep firing every second.
            timerConsulta.Elapsed += TimerConsulta_Elapsed;
        }

        /// <summary>
        /// Delays the description search: non-blank typing starts it, and its Elapsed handler
        /// reloads the list.
        /// </summary>
        System.Timers.Timer timerConsulta = new System.Timers.Timer();
                      
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Returning false keeps the menu from being shown while the activity is closing.
            if (FechandoActivity())
                return false;

            MenuInflater.Inflate(ClientRocket.Resource.Menu.PadraoMenu, menu);
            menu.FindItem(ClientRocket.Resource.Id.action_adicionar).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }

        [Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            Intent intent = null;

            switch (item.ItemId)
            {
                case ClientRocket.Resource.Id.action_adicionar:
                    intent = new Intent(this, typeof(ObraActivity));
                    // Uses request code 0. OnActivityResult reloads for any code, so a newly added
                    // Obra shows on return.
                    StartActivityForResult(intent, 0);
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        private void OvTXT_Data_Click(object sender, EventArgs e)
        {
            // Starts the picker at the date already in the field, or at the context's current date
            // when the text does not parse.
            var date = (sender as EditText).Text.ParseDateTime() ?? CRM.DAO.Contexto.Instance.DataHoraAtual;

            // DatePickerDialog months are zero-based while DateTime.Month runs 1 to 12, so the
            // month is passed minus one: March (3) goes in as 2.
            var dialog = new DatePickerDialog(
                this,
                async (object picker, DatePickerDialog.DateSetEventArgs arg) =>
                {
                    (sender as EditText).Text = arg.Date.ToShortDateString(); 
                    // Reloads with the chosen date now in the field, so it becomes the filter.
                    await PreencheListObra();
                },
                date.Year,
                date.Month - 1,
                date.Day);

            // The second (negative) button clears the date field and reloads, removing the date
            // from the next query.
            dialog.SetButton2(GetString(ClientRocket.Resource.String.Limpar),
               async (s1, s2) =>
               {
                   (sender as EditText).Text = "";
                   await PreencheListObra();
               });

            dialog.Show();
        }

        private void OvLV_Obras_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Cast turns the row object back into an Obra so its id can be read; the id travels as
            // the string extra idObra.
            Obra mov = e.Parent.GetItemAtPosition(e.Position).Cast<Obra>();

            Intent intent = new Intent(this, typeof(ObraActivity));
            intent.PutExtra("idObra", mov.idObra.ToString());

            DroidUtils.AbreActivity(intent);
        }

        private async void TimerConsulta_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped first so the repeating timer does not fire again while the reload runs.
            timerConsulta.Stop();
            await PreencheListObra();
        }

        private async void OvTXT_Descricao_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Emptying the field reloads at once, without waiting for the timer.
            if (ovTXT_Descricao.Text.Trim().Length == 0)
                await PreencheListObra();

            // Non-blank text starts the one-second timer instead of querying on every keystroke;
            // blank text stops it.
            if (ovTXT_Descricao.Text.Trim().Length >= 1)
            {
                timerConsulta.EndInit();
                timerConsulta.Start();
            }
            else
                timerConsulta.Stop();
        }

        private async Task PreencheListObra()
        { 
            Android.Widget.IListAdapter adapter;

            // A null result leaves the current adapter and the empty view untouched.
            var lista = await SelecionaRegistrosAsync();

            if (lista != null)
            {
                adapter = new ObraAdapter(this, lista);
                // With more than 40 rows, the plain adapter is wrapped with a batch size of 50,
                // SelecionaRegistrosAsync as the fetch method and the current parametros. For
                // example, 50 rows are wrapped and 30 are not.
                if (lista.Count > 40)
                {
                    adapter = new InfinitoAdapterAsync<Obra>(
                        actualAdapter: adapter,
                        batchSize: 50,
                        selectionAction: SelecionaRegistrosAsync,
                        parametros: parametros);
                }

                // Adapter and empty view are set through RunOnUiThread because this method also
                // runs from the timer's Elapsed handler, which is not on the UI thread.
                RunOnUiThread(() =>
                {
                    ovLV_Obras.Adapter = adapter;
                    // The empty placeholder is hidden when the adapter has rows and shown
                    // otherwise.
                    if (ovLV_Obras.Adapter.Count > 0)
                        empty.Visibility = ViewStates.Gone;
                    else
                        empty.Visibility = ViewStates.Visible;
                });
            }
        }

        async Task<System.Collections.Generic.List<Obra>> SelecionaRegistrosAsync(params object[] param)
        {
            // With no arguments parametros becomes { 0 }, so the first load sends 0 as the third
            // query argument.
            if(param == null || param.Length ==0)
                parametros = new object[] { 0 };  
            else
                parametros = param;

            // Filters by the parsed date field and the raw description text, then passes
            // parametros[0] converted to int and a fixed 50.
            return await ObraRepository.Instance.GetObras(
                ovTXT_Data.Text.ParseDateTime(),
                ovTXT_Descricao.Text,
                Convert.ToInt32(parametros[0]),
                50,
                null);
        }

        protected override async void OnActivityResult(int requestCode, [Android.Runtime.GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Reloads after any child activity returns, whatever the request or result code.
            await PreencheListObra();
        }
    }
}
