/*
 * Lets the user record a sequence of GPS points for the current demonstration field, either one
 * per button tap or repeatedly on a timer, and shows the stored points in a list. OnCreate loads
 * the existing points to decide whether collection is allowed, then wires up the button and the
 * timer. Both collection paths go through Salvar, which builds the point in AssociaValoresCampos
 * on the UI thread, stores it and then reloads the list. Whether a timed collection is running is
 * read from the button's label, which IniciarColetaCroquiPonto and CancelarColetaCroquiPonto
 * switch. All point queries use the id held by CampoDemonstrativoController, and stopping the
 * screen stops the timer.
 */
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.activities.campodemonstrativo;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.services.location;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.com.pelnedex.crm.adapters.campodemonstrativo;
using System.Timers;
using CRM.Entidades.entidades;
using System;
using System.Linq;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.campodemonstrativo
{
    /// <summary>
    /// Listing these configuration changes keeps Android from recreating the activity on rotation
    /// or keyboard changes, so the running timer and the last recorded position survive them.
    /// </summary>
    [Activity(Label = "CampoDemonstrativoColetaPontoCroquiActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]			
    public class CampoDemonstrativoColetaPontoCroquiActivity : global::com.pelnedex.crm.activities.CRMActivity
    {
        TableLayout ovTL_Parent { get { return FindViewById<TableLayout>(Resource.Id.tableLayoutParent); } }
        LinearLayout empty { get { return this.FindViewById<LinearLayout>(Resource.Id.empty); } }

        ListView ovLV_Pontos { get { return FindViewById<ListView>(Resource.Id.campodemonstrativo_coletapontoscroqui_lv_pontos); } }
        TextView ovTXT_Tempo { get { return FindViewById<TextView>(Resource.Id.campodemonstrativo_coletapontoscroqui_TEXT_Tempo); } }
        Button ovBTN_ColetaPonto { get { return FindViewById<Button>(Resource.Id.campodemonstrativo_coletapontoscroqui_BTN_ColetaPonto); } }
        CheckBox ovCB_Automatica { get { return FindViewById<CheckBox>(Resource.Id.campodemonstrativo_coletapontoscroqui_CB_Automatica); } }

        /// <summary>
        /// Raises TimerColetaPontos_Elapsed on a thread-pool thread. Its interval is set again from
        /// the time field each time automatic collection starts.
        /// </summary>
        System.Timers.Timer timerColetaPontos = new System.Timers.Timer();
        /// <summary>
        /// Point being saved. AssociaValoresCampos creates it on first use and overwrites its
        /// fields for each new position.
        /// </summary>
        CampoDemonstrativoPonto campoDemonstrativoPonto;
        /// <summary>
        /// Last position written into a point, compared with each new fix so an unchanged position
        /// does not get a new order.
        /// </summary>
        Location posicalAnterior;
        object[] parametros;
        global::com.pelnedex.crm.com.pelnedex.crm.adapters.campodemonstrativo.CampoDemonstrativoCroquiPontoAdapter adapter;
        /// <summary>
        /// Parsed from the intent, although the queries below read the field id from
        /// CampoDemonstrativoController instead.
        /// </summary>
        long? IDCampoDemonstrativo = null;
        bool VisualizarCroqui = false;

        /// <summary>Se está coletando pontos no momento.</summary>
        bool estaColetandoPontos { get { return ovBTN_ColetaPonto.Text == GetString(Resource.String.campodemonstrativo_coletapontoscroqui_BTN_Cancelar); } }
        /// <summary>Se deve coletar os pontos iniciais para criação da rota.</summary>
        bool deveColetarPontos = true;
        /// <summary>
        /// Captured in OnCreateOptionsMenu so that starting and stopping collection can disable and
        /// re-enable the delete item.
        /// </summary>
        IMenu iMenu;
        /// <summary>
        /// Makes sure the GPS activation prompt is shown at most once per activity instance.
        /// </summary>
        bool exibiuAlerta;

        public CampoDemonstrativoColetaPontoCroquiActivity() : base(Resource.Layout.layout_campodemonstrativo_coletapontoscroqui, string.Empty, false, false) {	}
        /// <summary>
        ///  Responsavel por iniciar as informaçoes da tela na criaçao da activity
        /// </summary>
        /// <param name="savedInstanceState">If set, savedInstanceState containsthe activity's previously frozen state,or null if the activity has never been inicialized.</param>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
            if (FechandoActivity())
                return;

            SetContentView (Resource.Layout.activity_campodemonstrativo_coletapontoscroqui);

            // The extra is a string. When present it must parse as a long, or long.Parse throws.
            if(!String.IsNullOrEmpty(Intent.GetStringExtra("IDCampoDemonstrativo")))
            {
                IDCampoDemonstrativo = !String.IsNullOrEmpty(Intent.GetStringExtra("IDCampoDemonstrativo")) ? long.Parse(Intent.GetStringExtra("IDCampoDemonstrativo")) : 0;
            }
            // Any non-empty value of this extra counts as true.
            VisualizarCroqui = !String.IsNullOrEmpty (Intent.GetStringExtra ("VisualizarCroqui"));

            // This local only decides deveColetarPontos below. The field with the same name stays
            // null until AssociaValoresCampos builds a point.
            var campoDemonstrativoPonto = await new CRM.Regras.regras.CampoDemonstrativoPontoBO().GetCroquPorCampoDemonstrativoAsync (CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);

            // Collection is allowed only when the field has no stored points yet. For example, a
            // null or empty list gives true.
            deveColetarPontos = campoDemonstrativoPonto == null || campoDemonstrativoPonto.Count <= 0;
            await this.PreencheListCampoDemonstrativoCroquiPonto ();

            FormElements = el.ItensMenu (ovTL_Parent);
            fv.PrepareValidation (FormElements);

            // The handlers are attached only after FormElements and validation are prepared, so a
            // tap cannot reach Salvar before they exist.
            ovBTN_ColetaPonto.Click += OvBTN_ColetaPonto_Click;
            // Starting value only. IniciarColetaCroquiPonto replaces it with the value from the
            // time field.
            timerColetaPontos.Interval = 1000;
            timerColetaPontos.Elapsed += TimerColetaPontos_Elapsed;
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;

            this.iMenu = menu;
            this.MenuInflater.Inflate(Resource.Menu.menu_campodemonstrativo_coletapontoscroqui, menu);
            // Only the delete and map-view items are offered; the "new" item is hidden.
            menu.FindItem(Resource.Id.menu_campodemonstrativo_coletapontoscroqui_Nova).SetVisible(false);
            menu.FindItem(Resource.Id.menu_campodemonstrativo_coletapontoscroqui_Excluir).SetVisible(true);
            menu.FindItem(Resource.Id.menu_campodemonstrativo_coletapontoscroqui_VisualizarMapa).SetVisible(true);
            return base.OnCreateOptionsMenu(menu);
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_campodemonstrativo_coletapontoscroqui_Excluir:
                    // On confirmation, every point of the current field is deleted and the screen
                    // closes. The negative button does nothing.
                    this.abreConfirmacao (Resource.String.arquitetura_cm_VerdadeiraFalsa_Nao, Resource.String.treza_MSG_Croqui_DesejaExcluirCroquiPonto, async (s1, e1) => {
                        try
                        {
                            new CRM.Regras.regras.CampoDemonstrativoPontoBO().ExcluirPorCampoDemonstrativo(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);
                        }
                        catch (Exception ex)
                        {
                            throw ex;
                        }
                        this.Finish();
                    }, (s1, e1) => { });
                    break;
                case Resource.Id.menu_campodemonstrativo_coletapontoscroqui_VisualizarMapa:
                    // adapter is set only once PreencheListCampoDemonstrativoCroquiPonto has
                    // received a non-null list; until then the message below is shown.
                    if(adapter != null && adapter.Count > 0)
                    {
                        // The map screen receives the field id as a string extra, the same way
                        // this screen reads its own id.
                        Android.Content.Intent intent = new Android.Content.Intent(this, typeof(CampoDemonstrativoVisualizarCroquiActivity));
                        intent.PutExtra("IDCampoDemonstrativo", CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo.ToString());
                        global::com.pelnedex.crm.utils.DroidUtils.AbreActivity(intent);
                    }
                    else
                    {
                        DCUtils.MostraMensagem(string.Empty, Resource.String.treza_MSG_Croqui_ImprossivelVisualizarCroqui);
                    }
                    break;
            }

            return base.OnOptionsItemSelected(item);
        }
        /// <summary>
        /// Switches to the UI thread because the timer thread also calls it and
        /// AssociaValoresCampos reads views. The callback gets true after a successful store and
        /// false when validation or the GPS fix fails. A storage exception is shown as a message.
        /// </summary>
        void Salvar(Action<bool> callback = null)
        {
            RunOnUiThread(() =>
            {
                if(AssociaValoresCampos())
                {
                    try
                    {
                        new CRM.Regras.regras.CampoDemonstrativoPontoBO().Salvar (campoDemonstrativoPonto);

                        callback?.Invoke(true);
                        return;
                    }
                    catch(Exception ex)
                    {
                        DCUtils.MostraMensagem(ex.Message);
                    }
                    finally
                    {
                        callback?.Invoke(false);
                    }
                }
                
                callback?.Invoke(false);
            });
        }
        /// <summary>
        /// Works as a toggle: the button label decides whether this tap starts or stops a timed
        /// collection.
        /// </summary>
        void OvBTN_ColetaPonto_Click(object sender, EventArgs e)
        {
            if (estaColetandoPontos)
                CancelarColetaCroquiPonto();
            else
                IniciarColetaCroquiPonto();
        }
        void IniciarColetaCroquiPonto()
        {
            try
            {
                // Refused when the field already had points when the screen opened.
                if (!deveColetarPontos)
                {
                    DCUtils.MostraMensagem("TRDZ_MSG_Croqui_PontoInicialNaoPodeSerRemovido");
                    return;
                }

                // Automatic mode treats the time field as the number of seconds between samples.
                if (ovCB_Automatica.Checked)
                {
                    if (string.IsNullOrEmpty(ovTXT_Tempo.Text))
                        ovTXT_Tempo.Text = "10000";

                    // Intervals below 2 are refused before anything on screen changes.
                    if (ovTXT_Tempo.Text.ToInt(false) < 2)
                    {
                        DCUtils.MostraMensagem("TRDZ_MSG_Obra_TempoDeveSerMaiorQue2");
                        return;
                    }

                    SetProgressBarIndeterminateVisibility(true);

                    // For example, a time of "5" gives TimeSpan 5 s, so Interval becomes 5000 ms.
                    timerColetaPontos.Interval = TimeSpan.FromSeconds(Convert.ToDouble(ovTXT_Tempo.Text)).TotalMilliseconds;

                    // The inputs are locked so the interval cannot change while the timer runs.
                    // CancelarColetaCroquiPonto unlocks them.
                    ovTXT_Tempo.Enabled = false;
                    ovCB_Automatica.Enabled = false;

                    // estaColetandoPontos compares against this label, so setting it marks
                    // collection as running.
                    ovBTN_ColetaPonto.Text = GetString(Resource.String.campodemonstrativo_coletapontoscroqui_BTN_Cancelar);
                    iMenu.FindItem(Resource.Id.menu_campodemonstrativo_coletapontoscroqui_Excluir).SetEnabled(false);

                    timerColetaPontos.Start();
                }
                else 
                {
                    // Manual mode saves one point per tap, then reloads the list whatever the
                    // result of the save.
                    Salvar (async (salvou) => {
                        await this.PreencheListCampoDemonstrativoCroquiPonto ();
                    });
                }
                
            }
            catch (Exception e1)
            {
                // The error is shown and reported, and the progress spinner started above is
                // turned off.
                DCUtils.MostraMensagem(e1);
                DCUtils.EnviaInsights(e1);

                SetProgressBarIndeterminateVisibility(false);
            }
        }
        /// <summary>
        /// Returns the screen to its idle state: stops the timer, unlocks the inputs and resets the
        /// label so estaColetandoPontos becomes false. Calling it while idle only applies the same
        /// settings again.
        /// </summary>
        void CancelarColetaCroquiPonto()
        {
            SetProgressBarIndeterminateVisibility(false);
            timerColetaPontos.Stop();

            ovTXT_Tempo.Enabled = true;
            ovCB_Automatica.Enabled = true;

            ovBTN_ColetaPonto.Text = GetString(Resource.String.campodemonstrativo_coletapontoscroqui_BTN_Iniciar);
            // iMenu is set in OnCreateOptionsMenu. If this runs before the menu exists, for
            // example when OnStop comes early, the menu item is left untouched.
            iMenu?.FindItem(Resource.Id.menu_campodemonstrativo_coletapontoscroqui_Excluir)?.SetEnabled(true);
        }
        /// <summary>
        /// Each tick saves one point and refreshes the list. Salvar moves the view work onto the UI
        /// thread.
        /// </summary>
        void TimerColetaPontos_Elapsed(object sender, ElapsedEventArgs e)
        {
            Salvar (async (salvou) => {
                await this.PreencheListCampoDemonstrativoCroquiPonto ();
            });
        }
        /// <summary>
        /// Returns true when there is a point ready to store. A validation failure returns false. A
        /// missing GPS fix starts the GPS check and returns false.
        /// </summary>
        bool AssociaValoresCampos()
        {
            ovTL_Parent.RequestFocus ();
            if (!fv.Validate (FormElements))
                return false;

            Location newPosition = CRM_GPS.location;

            if (newPosition == null)
            {
                this.IniciaGps ();
                return false;
            }

            // When the fix matches the previous one in both longitude and latitude, true is
            // returned without changing the point's fields.
            if (posicalAnterior != null)
            {
                if (newPosition.Longitude.Equals(posicalAnterior.Longitude))
                    if (newPosition.Latitude.Equals(posicalAnterior.Latitude))
                        return true;
            }

            // The order continues from the stored points. If this returns 3, the new point gets
            // order 4. A result of 0 gives order 1, and that point is flagged as the start point.
            var ordem = new CRM.Regras.regras.CampoDemonstrativoPontoBO().GetCroquiCampoDemonstrativoOrdem(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);

            if (campoDemonstrativoPonto == null)
                campoDemonstrativoPonto = new CampoDemonstrativoPonto ();
            
            // The same object is reused for every sample, so each field is overwritten here.
            campoDemonstrativoPonto.IDCampoDemonstrativoPonto = -1;
            campoDemonstrativoPonto.IDCampoDemonstrativo = CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo;
            campoDemonstrativoPonto.Latitude = newPosition.Latitude.ToString();
            campoDemonstrativoPonto.Longitude = newPosition.Longitude.ToString();
            campoDemonstrativoPonto.Altitude = newPosition.Altitude.ToString();
            campoDemonstrativoPonto.Ordem = ordem + 1;
            campoDemonstrativoPonto.PontoInicio = campoDemonstrativoPonto.Ordem.Equals(1);

            // Stored only after a new point has been filled, for the duplicate check above.
            posicalAnterior = newPosition;

            return true;
        }

        /// <summary>
        /// Rebuilds the adapter from storage and swaps it in on the UI thread. A null result leaves
        /// the current list and adapter unchanged.
        /// </summary>
        async Task PreencheListCampoDemonstrativoCroquiPonto()
        {
            var campodemPonto = await SelecionaRegistrosAsync ();
            if(campodemPonto != null)
            {
                adapter = new CampoDemonstrativoCroquiPontoAdapter (this, campodemPonto);
                this.RunOnUiThread(() =>
                {
                    this.ovLV_Pontos.Adapter = adapter;

                    // Shows the empty placeholder only when the query returned no points.
                    if (ovLV_Pontos.Adapter.Count > 0)
                    {
                        empty.Visibility = ViewStates.Gone;
                    }
                    else
                    {
                        empty.Visibility = ViewStates.Visible;
                    }
                });
            }
        }
        /// <summary>
        /// The arguments only fill parametros, which defaults to a single 0. The query always uses
        /// the controller's field id.
        /// </summary>
        async Task<System.Collections.Generic.List<CampoDemonstrativoPonto>> SelecionaRegistrosAsync(params object[] param)
        {

            if (param == null || param.Length == 0)
                parametros = new object[] { 0 };
            else
                parametros = param;

            return await new CRM.Regras.regras.CampoDemonstrativoPontoBO().GetCroquPorCampoDemonstrativoAsync(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);
        }

        /// <summary>
        /// Exported under this name so Java-side XML can bind the click to it. The body is empty.
        /// </summary>
        [Java.Interop.ExportAttribute("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }

        /// <summary>
        /// Stops the timer when the screen is no longer visible, so no points are saved in the
        /// background.
        /// </summary>
        protected override void OnStop ()
        {
            CancelarColetaCroquiPonto ();
            base.OnStop ();
        }

        /// <summary>
        /// Back is blocked while a timed collection runs, so the user has to cancel first.
        /// </summary>
        public override void OnBackPressed ()
        {
            if (estaColetandoPontos)
            {
                DCUtils.MostraMensagem("TRDZ_MSG_Obra_FinalizeColetaAntesDeSair");
                return;
            }

            base.OnBackPressed ();
        }

        /// <summary>
        /// Runs on the UI thread because Salvar reaches it and it may click the button. If GPS is
        /// off, a running collection is cancelled through the button handler, and the activation
        /// prompt is shown once.
        /// </summary>
        void IniciaGps()
        {
            this.RunOnUiThread(() =>
            {
                if (!CRM_GPS.GPS_ativo)
                {
                    if (estaColetandoPontos)
                        OvBTN_ColetaPonto_Click (null, null);

                    if (!exibiuAlerta)
                    {
                        //Apresenta o questionamento para a ativação do GPS
                        exibiuAlerta = true;
                        this.abreConfirmacao(Resource.String.treza_MSG_AtivarGPS, Resource.String.treza_MSG_AtencaoAtivarGPS, null, null, false, false);
                    }
                }
            });
        }

        protected override void OnResume ()
        {
            base.OnResume();
            if (FechandoActivity())
                return;

            // Comes after the FechandoActivity check, so the activity is not passed to CRM_GPS
            // when that check returns true.
            CRM_GPS.SetControles (this);
        }

        protected override void OnPause ()
        {
            base.OnPause();
            FechandoActivity();
        }
    }
}
