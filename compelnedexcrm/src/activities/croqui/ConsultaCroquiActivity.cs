/*
 * Lists sketches (croquis) for a producer and opens them for point collection or map viewing. The
 * screen has two modes. When the launching intent carries idPropriedade, sketches are built from
 * that property's point groups and the filter bar is hidden. Otherwise the user filters by date
 * and producer and picks area or access sketches. preencheListCroqui is the one refresh path that
 * the radio group, date picker, producer box and return from a child screen all call. Each loaded
 * list is cached with a key built from producer, date and type, so a refresh with unchanged
 * filters reuses it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Java.Interop;

using com.pelnedex.crm.adapters.croqui;
using com.pelnedex.crm.adapters.endless;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.croqui;
using com.pelnedex.crm.arquitetura.repository.parceiro;
using com.pelnedex.crm.contracts.croqui;
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.parceiro;
using com.pelnedex.crm.utils;
using CRM.DAO;
using com.pelnedex.crm.arquitetura.repository.croqui;

namespace com.pelnedex.crm.activities.croqui
{

    [Activity(Label = "ConsultaCroquiActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ConsultaCroquiActivity : CRMActivity
    {
        #region Variables

        /// <summary>
        /// Set at the end of init. It keeps init from running twice and keeps the radio group's
        /// change event from refreshing before the intent extras are read.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Producer picked from the autocomplete dropdown. Its id filters the area and access
        /// queries, and it is cleared when the text box is emptied.
        /// </summary>
        private Parceiro parceiro;
        private string tableCroqui;
        private string tableCroquiPonto;
        private bool croquiArea;
        /// <summary>
        /// Both ids arrive as strings in the intent and are parsed in init. A non-null
        /// idPropriedade switches the whole screen into property mode.
        /// </summary>
        private long? idParceiro;
        private long? idPropriedade;
        private string descricao;
        /// <summary>
        /// Cached lists, one per mode. OnActivityResult nulls all three so that a return from a
        /// child screen forces a reload.
        /// </summary>
        private List<Croqui> croquiListPropriedade;
        private List<Croqui> croquiListArea;
        private List<Croqui> croquiListAcesso;
        /// <summary>
        /// Cache keys in the form producer-date-type, for example "12-&lt;date&gt;-area". When no
        /// producer is selected the key starts with "-". A reload happens only when the key differs
        /// or its list is null.
        /// </summary>
        private string parametrosCroquiListArea;
        private string parametrosCroquiListAcesso;
        private ICroquiRepository croquiDao = CroquiRepository.Instance;
        /// <summary>
        /// One-second delay between typing in the producer box and the partner search.
        /// </summary>
        private Timer timerConsulta = new Timer();
        /// <summary>
        /// Holds the paging arguments last used by SelecionaRegistrosAsync. It is handed to
        /// InfinitoAdapterAsync and reset to { 0 } when the date changes.
        /// </summary>
        private object[] parametros;

        #endregion

        #region Components

        /// <summary>
        /// Each of these properties calls FindViewById on every access instead of caching the view.
        /// </summary>
        RadioGroup ovRB_Croqui { get { return FindViewById<RadioGroup>(Resource.Id.ovRB_Croqui); } }
        RadioButton ovRB_Area { get { return FindViewById<RadioButton>(Resource.Id.ovRB_Area); } }
        RadioButton ovRB_Acesso { get { return FindViewById<RadioButton>(Resource.Id.ovRB_Acesso); } }
        EditText ovTXT_Data { get { return FindViewById<EditText>(Resource.Id.ovTXT_Data); } }
        AutoCompleteTextView ovTXT_Produtor { get { return FindViewById<AutoCompleteTextView>(Resource.Id.ovTXT_Produtor); } }
        ListView ovLV_Croquis { get { return FindViewById<ListView>(Resource.Id.ovLV_Croquis); } }
        LinearLayout ovEmptyMessage { get { return FindViewById<LinearLayout>(Resource.Id.ovEmptyMessage); } }
        TextView ovLBL_Produtor { get { return FindViewById<TextView>(Resource.Id.ovLBL_Produtor); } }
        LinearLayout ovLLFiltro { get { return FindViewById<LinearLayout>(Resource.Id.ovLLFiltro); } }

        #endregion

        public ConsultaCroquiActivity() : base(2131558887, string.Empty, true, false) { }

        #region Override

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // When the base class reports the activity is closing, no layout is set and no
            // handlers are attached.
            if (FechandoActivity())
                return;

            SetContentView(Resource.Layout.activity_consulta_croqui);

            ovTXT_Data.Click += ovTXT_Data_Click;
            ovTXT_Produtor.ItemClick += ovTXT_Produtor_ItemClick;
            ovTXT_Produtor.TextChanged += ovTXT_Produtor_TextChanged;
            // System.Timers.Timer raises Elapsed on a pool thread, not the UI thread, which is why
            // the handler marshals back with RunOnUiThread.
            timerConsulta.Interval = 1000;
            timerConsulta.Elapsed += TimerConsulta_Elapsed;
            ovRB_Croqui.CheckedChange += ovRB_Croqui_CheckedChange;
            ovLV_Croquis.ItemClick += ovLV_Croquis_ItemClick;

            // A refresh follows even when init is skipped, so the list is always rebuilt from the
            // current filter state.
            if (!loaded)
                init();

            preencheListCroqui();
        }

        /// <summary>
        /// Preenche o campo Produtor
        /// </summary>
        private void PreencheProdutor()
        {
            string valor = ovTXT_Produtor.Text.Trim();

            // The search runs only for three or more characters after trimming. "ab" does nothing,
            // "abc" queries the user's partners and opens the dropdown.
            if (valor.Length > 2)
            {
                List<Parceiro> list;
                ParceiroRepository repo = ParceiroRepository.Instance;
                list = repo.findParceirosDoUsuario(p_value: valor);
                ovTXT_Produtor.Adapter = getArrayAdapter(list, null);
                ovTXT_Produtor.ShowDropDown();
            }
        }

        /// <summary>
        /// Alterou a opção de croqui
        /// </summary>
        private void ovRB_Croqui_CheckedChange(object sender, RadioGroup.CheckedChangeEventArgs e)
        {
            if (!loaded)
                return;

            preencheListCroqui();
        }

        /// <summary>
        /// Preenche a lista de Produtor de acordo com o conteúda do TextBox
        /// </summary>
        private void TimerConsulta_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first makes each timer start fire at most once.
            timerConsulta.Stop();
            RunOnUiThread(() => { PreencheProdutor(); });
        }

        /// <summary>
        /// Troca o Produtor de acordo com o que foi digitado
        /// </summary>
        private void ovTXT_Produtor_TextChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            // Clearing the box drops the selected producer and reloads the list unfiltered by
            // producer.
            if (((EditText)sender).Text.IsNullOrEmpty())
            {
                this.parceiro = null;
                preencheListCroqui();
            }

            // Any non-blank text starts the timer, and the search runs when it fires. Blank text
            // stops it so no search runs.
            if (((AutoCompleteTextView)sender).Text.Trim().Length >= 1)
            {
                timerConsulta.EndInit();
                timerConsulta.Start();
            }
            else
                timerConsulta.Stop();
        }

        private void ovTXT_Produtor_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Java.Lang.Object item = e.Parent.GetItemAtPosition(e.Position);
            // Selecting a suggestion sets the producer filter directly. Typing alone never changes
            // it.
            parceiro = item.Cast<Parceiro>();

            preencheListCroqui();
        }

        private void ovLV_Croquis_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            Croqui croqui = e.Parent.GetItemAtPosition(e.Position).Cast<Croqui>();
            Intent mapa = new Intent(this, typeof(ColetaPontosActivity));
            mapa.PutExtra("idCroqui", croqui.idCroqui.ToString());
            mapa.PutExtra("idParceiro", croqui.idParceiro.ToString());
            // In property mode the table names from the intent are passed through. Otherwise the
            // radio button decides, for example Area checked gives CROQUIAREA and CROQUIAREAPONTO.
            mapa.PutExtra("tableCroqui", idPropriedade != null ? tableCroqui : ovRB_Area.Checked ? "CROQUIAREA" : "CROQUIACESSO");
            mapa.PutExtra("tableCroquiPonto", idPropriedade != null ? tableCroquiPonto : ovRB_Area.Checked ? "CROQUIAREAPONTO" : "CROQUIACESSOPONTO");
            mapa.PutExtra("croquiArea", ovRB_Area.Checked);
            mapa.PutExtra("descricao", croqui.descricao);
            mapa.PutExtra("parceiro_nome", croqui.parceiro_nome);
            mapa.PutExtra("produto_descricao", croqui.produto_descricao);
            mapa.PutExtra("produto_sigla", croqui.produto_sigla);
            mapa.PutExtra("sincronizado", croqui.Sincronizado.ToString());
            // idPropriedade is forwarded only in property mode, so the child screen can tell which
            // mode opened it.
            if (idPropriedade != null)
                mapa.PutExtra("idPropriedade", idPropriedade.ToString());

            DroidUtils.AbreActivity(mapa, 0);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.MenuInflater.Inflate(Resource.Menu.menu_croqui_consulta, menu);
            menu.FindItem(Resource.Id.mXNovo).SetVisible(true);
            // The map view item appears only in property mode, which is what lets the map handler
            // read idPropriedade.Value.
            menu.FindItem(Resource.Id.mXVisualizaCroqui).SetVisible(idPropriedade != null);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int _id = item.ItemId;

            switch (_id)
            {
                case Resource.Id.mXNovo:
                    var activity = new Intent(this, typeof(ColetaPontosActivity));
                    // A new sketch uses the intent's table when one was given, otherwise the table
                    // matching the checked radio button.
                    activity.PutExtra("tableCroqui", tableCroqui.IsNullOrEmpty() ? ovRB_Area.Checked ? "CROQUIAREA" : "CROQUIACESSO" : tableCroqui);
                    activity.PutExtra("idParceiro", idParceiro.HasValue ? this.idParceiro.Value.ToString() : null);
                    // When the intent supplied a point table, the point table sent is
                    // PROPRIEDADEPONTO or PROPRIEDADEROTA depending on the radio button, not the
                    // intent value. Without one, the choice between area and access point tables
                    // follows the same radio button.
                    activity.PutExtra("tableCroquiPonto", tableCroquiPonto.IsNullOrEmpty() ? ovRB_Area.Checked ? "CROQUIAREAPONTO" : "CROQUIACESSOPONTO" : ovRB_Area.Checked ? "PROPRIEDADEPONTO" : "PROPRIEDADEROTA");
                    activity.PutExtra("croquiArea", ovRB_Area.Checked);
                    activity.PutExtra("descricao", descricao);

                    if (idPropriedade != null)
                        activity.PutExtra("idPropriedade", idPropriedade.ToString());

                    // Started for a result so that OnActivityResult can clear the caches and show
                    // the new sketch.
                    StartActivityForResult(activity, 0);
                    break;
                case Resource.Id.mXVisualizaCroqui:
                    // The map is opened only when the list holds at least one sketch. Otherwise a
                    // message is shown at the bottom.
                    if (ovLV_Croquis.Adapter?.Count > 0)
                    {
                        Intent mapsActivity = new Intent(this, typeof(VisualizarCroquiMapsActivity));
                        // The property id is sent under the idCroqui key.
                        mapsActivity.PutExtra("idCroqui", idPropriedade.Value.ToString());
                        mapsActivity.PutExtra("tableCroqui", tableCroqui);
                        mapsActivity.PutExtra("tableCroquiPonto", tableCroquiPonto);
                        mapsActivity.PutExtra("croquiArea", croquiArea.ToString());

                        this.StartActivity(mapsActivity);
                    }
                    else
                        DCUtils.MostraMensagem(string.Empty, Resource.String.croqui_message_n_exibe_mapa_sem_coordenadas, DCMessagePosition.Bottom);

                    break;
            }

            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Export exposes this method to Java under the given name so that a menu resource can bind
        /// to it by name.
        /// </summary>
        [Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }

        #endregion

        private void init()
        {
            // Every extra is read as a string and applied only when non-empty. Convert.ToInt64 and
            // Convert.ToBoolean throw on text they cannot parse.
            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idParceiro")))
                idParceiro = Convert.ToInt64(Intent.GetStringExtra("idParceiro"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("idPropriedade")))
                idPropriedade = Convert.ToInt64(Intent.GetStringExtra("idPropriedade"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("tableCroqui")))
                tableCroqui = Intent.GetStringExtra("tableCroqui");

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("tableCroquiPonto")))
                tableCroquiPonto = Intent.GetStringExtra("tableCroquiPonto");

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("croquiArea")))
                croquiArea = Convert.ToBoolean(Intent.GetStringExtra("croquiArea"));

            if (!string.IsNullOrEmpty(Intent.GetStringExtra("descricao")))
                descricao = Intent.GetStringExtra("descricao");

            // A configured name for producers replaces the default label text.
            if (MobileContext.Instance.getNomenclaturaProdutor("Parceiro") != null)
                ovLBL_Produtor.Text = MobileContext.Instance.getNomenclaturaProdutor("Parceiro");

            // The date filter starts as today's date in short format, so the first load is already
            // filtered by date.
            ovTXT_Data.Text = Contexto.Instance.DataHoraAtual.Date.ToShortDateString();

            // When a producer id came in, the dropdown is preloaded with that partner's record.
            // The parceiro filter stays null until the user picks it.
            if (idParceiro != null)
            {
                List<Parceiro> list = ParceiroRepository.Instance.findParceirosDoUsuario(idParceiro.Value, string.Empty, true, false, 0);
                ovTXT_Produtor.Adapter = getArrayAdapter(list, null);
            }

            loaded = true;
        }

        /// <summary>
        /// Serves as both the first area query and the page loader that InfinitoAdapterAsync calls.
        /// The first argument goes to findCroquiArea with 50 as the last argument. A null or empty
        /// argument list is treated as { 0 }.
        /// </summary>
        private async Task<List<Croqui>> SelecionaRegistrosAsync(params object[] param)
        {
            if (param == null || param.Length == 0)
                parametros = new object[] { 0 };
            else
                parametros = param;

            // The chosen date is moved back one day before querying, so 10/05 is sent as 09/05. An
            // empty date field sends null.
            DateTime? data = ovTXT_Data.Text.IsNullOrEmpty() ? (DateTime?)null : DateTime.Parse(ovTXT_Data.Text).AddDays(-1);
            long? idPar = null;

            if (parceiro != null)
                idPar = parceiro.idParceiro;

            return await CroquiRepository.Instance.findCroquiArea(idPar, data, Convert.ToInt32(parametros[0]), 50);
        }

        /// <summary>
        /// Faz o preenchimento da lista de croquis
        /// </summary>
        private async void preencheListCroqui()
        {
            // Same date rule as SelecionaRegistrosAsync: one day earlier, or null when the field
            // is empty.
            DateTime? data = ovTXT_Data.Text.IsNullOrEmpty() ? (DateTime?)null : DateTime.Parse(ovTXT_Data.Text).AddDays(-1);

            long? idPar = null;

            if (parceiro != null)
                idPar = parceiro.idParceiro;

            try
            {
                if (idPropriedade != null)
                {
                    string parametros = idParceiro + "-" + data + "-" + "area";

                    if (parametrosCroquiListArea == null || !parametrosCroquiListArea.Equals(parametros) || croquiListArea == null)
                    {
                        await DroidUtils.ExecuteTask(() =>
                        {
                            // Each inner list is the point group of one sketch. Its first point
                            // supplies the sketch id and description, and the intent's descricao
                            // is used when that description is empty.
                            List<List<domain.point.PointCroqui>> croquis = RegraCroqui.ListCroquiPontoPorPropriedadeECroqui(idPropriedade.Value);

                            // When the rule returns null, croquiListPropriedade keeps its previous
                            // value.
                            if (croquis != null)
                                croquiListPropriedade = croquis.Select(s => new Croqui()
                                {
                                    idCroqui = s.FirstOrDefault().id,
                                    descricao = (s.FirstOrDefault().descricao.IsNullOrEmpty()) ? descricao : s.FirstOrDefault().descricao,
                                    idParceiro = idParceiro,
                                    listCroquiPonto = RegraCroqui.ListPontosPorPropriedadeECroqui(idPropriedade.Value, s.FirstOrDefault().id)
                                }).OrderBy(s => s.idCroqui).ToList();
                        });
                    }

                    // Property mode shows its list without the date and producer filter bar.
                    ovLV_Croquis.Adapter = new ConsultaCroquiAdapter(this, croquiListPropriedade);
                    ovLLFiltro.Visibility = ViewStates.Gone;
                }
                else
                {
                    ovLLFiltro.Visibility = ViewStates.Visible;

                    if (ovRB_Area.Checked)
                    {
                        SetProgressBarIndeterminateVisibility(true);

                        string parametrosArea = idPar + "-" + data + "-" + "area";

                        // Area sketches are queried again only when producer or date changed, or
                        // the cache was cleared.
                        if (parametrosCroquiListArea == null || !parametrosCroquiListArea.Equals(parametrosArea) || croquiListArea == null)
                        {
                            parametrosCroquiListArea = idPar + "-" + data + "-" + "area";
                            croquiListArea = await SelecionaRegistrosAsync(new object[] { 0 });
                        }
                        
                        IListAdapter adapter = new ConsultaCroquiAdapter(this, croquiListArea);

                        // More than 40 rows wraps the adapter so that scrolling loads further
                        // pages of 50 through SelecionaRegistrosAsync, using the arguments stored
                        // in parametros. At 40 or fewer the plain adapter is used.
                        if (croquiListArea.Count > 40)
                            adapter = new InfinitoAdapterAsync<Croqui>(adapter, 50, SelecionaRegistrosAsync, parametros);

                        ovLV_Croquis.Adapter = adapter;
                        SetProgressBarIndeterminateVisibility(false);
                    }
                    else
                    {
                        string parametrosAcesso = idPar + "-" + data + "-" + "acesso";

                        if (parametrosCroquiListAcesso == null || !parametrosCroquiListAcesso.Equals(parametrosAcesso) || croquiListAcesso == null)
                        {
                            parametrosCroquiListAcesso = idPar + "-" + data + "-" + "acesso";

                            // The access query runs through DroidUtils.ExecuteTask and is not
                            // paged.
                            await DroidUtils.ExecuteTask(() => { croquiListAcesso = croquiDao.findCroquiAcesso(idPar, data); });
                        }
                        ovLV_Croquis.Adapter = new ConsultaCroquiAdapter(this, croquiListAcesso);

                    }
                }
            }
            catch (Exception ex)
            {
                // A load error is reported and shown as a message instead of being thrown. The
                // empty-state check below still runs.
                DCUtils.EnviaInsights(ex);
                DCUtils.MostraMensagem(string.Empty, "ex.Message: " + ex.Message, DCMessagePosition.Bottom);
            }

            // The empty-state panel shows when no adapter is set or the adapter has no rows,
            // including after a failed load.
            if (ovLV_Croquis.Adapter != null && ovLV_Croquis.Adapter.Count > 0) ovEmptyMessage.Visibility = ViewStates.Gone;
            else ovEmptyMessage.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Lança o calendário ao clicar na data.
        /// </summary>
        private void ovTXT_Data_Click(object sender, EventArgs e)
        {
            // The picker opens on the date in the field, or on the current context time when the
            // field cannot be parsed.
            System.DateTime data = (sender as EditText).Text.ParseDateTime() ?? Contexto.Instance.DataHoraAtual;
            DatePickerDialog dataPicker = new DatePickerDialog(this, (object picker, DatePickerDialog.DateSetEventArgs arg) =>
            {
                data = arg.Date;
            }, data.Year, data.Month - 1, data.Day);
            dataPicker.SetButton(GetString(Resource.String.global_label_alert_ok), (s1, s2) =>
            {
                (sender as EditText).Text = dataPicker.DatePicker.DateTime.ToShortDateString();
                // Resetting parametros restarts paging from 0 for the new date.
                this.parametros = new object[] { 0 };
                preencheListCroqui();
            });
            dataPicker.SetButton2(GetString(Resource.String.araucaria_sm_label_20), (s1, s2) =>
            {
                (sender as EditText).Text = "";
                this.parametros = new object[] { 0 };
                preencheListCroqui();
            });
            dataPicker.Show();
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            // All three caches are dropped because the child screen may have added or changed
            // sketches.
            croquiListPropriedade = null;
            croquiListArea = null;
            croquiListAcesso = null;
            preencheListCroqui();

            base.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
