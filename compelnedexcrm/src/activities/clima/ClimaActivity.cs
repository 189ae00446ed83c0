/*
 * Shows weather for one of two places: the device's last known location, or a chosen partner's
 * property or plot. The property view also draws the property's plot outlines on a satellite map.
 * OnCreate builds three tabs (today, tomorrow, seven days) and the map fragment, then calls
 * PreencheTela. PreencheTela either reads the device location or runs OnMapReady, which draws the
 * outlines and sets Latitude and Longitude. It then fetches the forecast on a worker thread and
 * fills the headers, hourly charts and daily list. The filter dialog and polygon clicks edit the
 * shared Filtros and reload. Map snapshots are stored in the static bitmapData, which the PDF
 * report reads.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using com.pelnedex.crm.arquitetura.cm.geral;
using global::com.pelnedex.crm.activities.clima;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.maps;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Integracao.OpenWeather.Clients;
using CRM.Integracao.OpenWeather.Models;
using CRM.Integracao.OpenWeather.Utils;
using CRM.Regras.regras;
using Xamarin.Essentials;

namespace com.pelnedex.crm.activities.clima
{
    [Activity(
        Label = "ClimaActivity",
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize
    )]
    public class ClimaActivity : CRMActivity, IOnMapReadyCallback, GoogleMap.IOnPolygonClickListener, GoogleMap.ISnapshotReadyCallback, GoogleMap.IOnMapLoadedCallback, GoogleMap.IOnCameraMoveListener
    {
        /// <summary>
        /// The `new` modifier hides an inherited member of the same name. The filter dialog's
        /// partner, property and plot searches all go through this instance.
        /// </summary>
        protected new MapasBO MapasBO = new MapasBO();
        protected PropriedadePontoBO PropriedadePontoBO = new PropriedadePontoBO();
        protected UnidadeDeMedidaBO UnidadeDeMedidaBO = new UnidadeDeMedidaBO();

        /// <summary>
        /// Recomputed on every read by passing the lblParceiro resource text to MobileContext. It
        /// feeds the filter label, the selector title and the "Selecione um ..." prompts.
        /// </summary>
        protected string NOMENCLATURA_PARCEIRO => global::com.pelnedex.crm.arquitetura.cm.geral.MobileContext.Instance.getNomenclaturaProdutor(this.GetString(Resource.String.lblParceiro));

        /// <summary>
        /// Holds the current partner, property and plot selection, as entity plus ID. The filter
        /// handlers write -1 into an ID when they clear its entity. OnCreate creates it when null;
        /// PreencheTela, OnMapReady, AdicionarPoligonoNoMapa and the polygon click all read it.
        /// </summary>
        protected ContainerFiltroClima Filtros;

        /// <summary>
        /// Saved in OnCreateOptionsMenu so VerificarSeOsFiltrosEstaoEmUso can recolor the filter
        /// icon later. That method dereferences this field, so it needs the menu to exist first.
        /// </summary>
        protected IMenu menu;

        #region maps

        /// <summary>
        /// The last map handed to OnMapReady. PreencheTela passes it back into OnMapReady on each
        /// property reload, and the snapshot callbacks call Snapshot on it.
        /// </summary>
        private GoogleMap googleMapAux;
        private MapFragment mapFragment;
        /// <summary>
        /// Polygons currently on the map, kept so the next GerarCroqui call can remove them before
        /// drawing new ones.
        /// </summary>
        private List<PolygonMaps> listaDePoligonos = new List<PolygonMaps>();
        /// <summary>
        /// Normal fill and border colors for plot outlines. The DESTAQUE pair below is used only
        /// for the polygon whose ID equals Filtros.IDTalhaoFisico.
        /// </summary>
        private Color COR_CROQUI = Color.ParseColor("#660fa0fa");
        private Color COR_BORDA = Color.ParseColor("#0fa0fa");
        private Color COR_CROQUI_DESTAQUE = Color.ParseColor("#66FFFFFF");
        private Color COR_BORDA_DESTAQUE = Color.White;
        /// <summary>
        /// Set to false in the device-location branch of PreencheTela and to true in the property
        /// branch. CriarRelatorio discards the snapshot when it is false.
        /// </summary>
        public bool isMapVisible;
        /// <summary>
        /// The latest map snapshot as PNG bytes, written by OnSnapshotReady. Because it is static,
        /// the value outlives this activity instance and is shared with any other instance.
        /// </summary>
        public static byte[] bitmapData { get; set; }
        
        /// <summary>
        /// Invoked with each new snapshot when set; the null-conditional call skips it otherwise.
        /// </summary>
        readonly System.Action<byte[]> handler;

        #endregion

        #region Gráfico

        /// <summary>
        /// Width of one hourly chart column in dp. Static initializers run in textual order, so the
        /// _PX field below sees 62 here. Converted with Convert_dp2px for layout parameters.
        /// Grafico_Temperatura uses the raw 62 as the bitmap's pixel width.
        /// </summary>
        private static readonly int GRAFICO_LARGURA_SECAO = 62;
        private static readonly int GRAFICO_LARGURA_SECAO_PX = Convert_dp2px(GRAFICO_LARGURA_SECAO);

        /// <summary>
        /// Column height in dp. The temperature bitmap uses 200 - 30 = 170 of it.
        /// </summary>
        private static readonly int GRAFICO_ALTURA = 200;
        private static readonly int GRAFICO_ALTURA_PX = Convert_dp2px(GRAFICO_ALTURA);

        /// <summary>
        /// Paint for temperature dots and connecting lines.
        /// </summary>
        private readonly Paint GRAFICO_TEMPERATURA_COR = new Paint() { Color = Color.ParseColor("#c23616"), AntiAlias = true };
        /// <summary>
        /// Paint for the temperature labels; the text size is in pixels.
        /// </summary>
        private readonly Paint GRAFICO_TEMPERATURA_CORTEXTO = new Paint() { Color = Color.DarkGray, AntiAlias = true, TextSize = 18 };

        #endregion

        /// <summary>
        /// The forecast from the last PreencheTela run. CriarRelatorio passes it to the PDF.
        /// </summary>
        private ContainerDadosClima ContainerDadosClima { get; set; }

        /// <summary>
        /// Coordinates kept as strings. They come from RecuperaLocalizacaoAtual or from
        /// OnMapReady's posted camera step, and GetDadosClimaticos sends them to the weather and
        /// geocoding clients.
        /// </summary>
        private string Latitude { get; set; }
        private string Longitude { get; set; }

        /// <summary>
        /// Replaced by PreencheTela for each property reload. OnMapReady completes it once Latitude
        /// and Longitude are settled, or once it has given up.
        /// </summary>
        private TaskCompletionSource<bool> coordenadasProntas;

        /// <summary>
        /// Every descendant of the root layout, collected once in OnCreate.
        /// </summary>
        List<View> views { get; set; }
        /// <summary>
        /// A lazy LINQ query over views, re-run on each enumeration. It matches the exact
        /// ScrollView type, so subclasses of ScrollView are not included.
        /// </summary>
        IEnumerable<ScrollView> scrollviews { get; set; }

        /// <summary>
        /// Passes the weather menu label to the base activity.
        /// </summary>
        public ClimaActivity() : base(Drarator.Commom.TZ.MENU_CLIMA())
        {
        }

        /// <summary>
        /// Async void: the Android lifecycle call returns at the first await, and PreencheTela
        /// finishes later on the UI thread.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the base class reports the activity is closing, nothing is set up and no load
            // starts.
            if (FechandoActivity()) return;

            // An existing filter is kept; a new one is created only when none is set.
            if (this.Filtros == null)
            {
                this.Filtros = new ContainerFiltroClima();
            }

            this.SetContentView(Resource.Layout.clima);

            // Adds or reuses the map fragment before the tabs are built. OnMapReady can then
            // arrive at any point after this.
            InicializaMap();

            var tabs = this.FindViewById<TabHost>(Resource.Id.Clima_TabHost);
            // A TabHost found with FindViewById needs Setup before tabs are added.
            tabs.Setup();

            // The "hoje" tag is what PreencheTela selects after every reload.
            var ts_1 = tabs.NewTabSpec("hoje");
            ts_1.SetContent(Resource.Id.Clima_1);

            // Each tab indicator is its own inflated clima_tab view with the localized caption.
            var ts_1_tab = this.LayoutInflater.Inflate(Resource.Layout.clima_tab, null);
            ts_1_tab.FindViewById<TextView>(Resource.Id.Clima_Tab_Text).Text = Drarator.Commom.TZ.TXT_HOJE();
            ts_1.SetIndicator(ts_1_tab);
            tabs.AddTab(ts_1);

            var ts_2 = tabs.NewTabSpec("amanha");
            ts_2.SetContent(Resource.Id.Clima_2);

            var ts_2_tab = this.LayoutInflater.Inflate(Resource.Layout.clima_tab, null);
            ts_2_tab.FindViewById<TextView>(Resource.Id.Clima_Tab_Text).Text = Drarator.Commom.TZ.TXT_AMANHA();
            ts_2.SetIndicator(ts_2_tab);
            tabs.AddTab(ts_2);

            var ts_3 = tabs.NewTabSpec("7dias");
            ts_3.SetContent(Resource.Id.Clima_3);

            var ts_3_tab = this.LayoutInflater.Inflate(Resource.Layout.clima_tab, null);
            ts_3_tab.FindViewById<TextView>(Resource.Id.Clima_Tab_Text).Text = Drarator.Commom.TZ.TXT_7DIAS();
            ts_3.SetIndicator(ts_3_tab);
            tabs.AddTab(ts_3);

            tabs.TabWidget.ShowDividers = ShowDividers.None;

            // Runs after SetContentView so the whole inflated tree is walked.
            views = el.GetAllChildren(this.FindViewById<RelativeLayout>(Resource.Id.Clima_Rl_Parent));
            scrollviews = views.Where((v) => v.GetType().Equals(typeof(ScrollView))).Select((v) => (ScrollView)v);

            await PreencheTela();
        }

        /// <summary>
        /// Reloads for every request code and result, including a cancelled one, and does so before
        /// calling the base.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            await PreencheTela();
            base.OnActivityResult(requestCode, resultCode, data);
        }

        /// <summary>
        /// Inflates the analise_plantas menu, keeps a reference to it, tints the filter icon and
        /// makes the filter and report items visible.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (this.FechandoActivity()) return false;

            this.MenuInflater.Inflate(Resource.Menu.analise_plantas, menu);
            this.menu = menu;

            // Must come after the menu assignment above, because it reads this.menu.
            VerificarSeOsFiltrosEstaoEmUso();

            menu.FindItem(Resource.Id.MenuClimaFiltro).SetVisible(true);
            menu.FindItem(Resource.Id.MenuClimaRelatorio).SetVisible(true);

            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The filter counts as in use when any of partner, property or plot is set. For example,
        /// with only a partner chosen the icon turns light green; with all three null it is white.
        /// </summary>
        private void VerificarSeOsFiltrosEstaoEmUso()
        {
            var isFiltroEmUso = !(Filtros?.ParceiroEntidade == null &&
                Filtros?.PropriedadeEntidade == null &&
                Filtros?.TalhaoFisicoEntidade == null);

            var iconMenuFiltro = menu.FindItem(Resource.Id.MenuClimaFiltro).Icon;
            // Mutate gives this drawable its own state, so the color filter does not spread to
            // other users of the same resource.
            iconMenuFiltro.Mutate();
            iconMenuFiltro.SetColorFilter(isFiltroEmUso ? Color.LightGreen : Color.White, PorterDuff.Mode.SrcIn);
        }

        /// <summary>
        /// Fired from the menu. It asks for the map again, which triggers another OnMapReady call,
        /// then waits for the dialog's save and reloads. The Salvar handler also calls
        /// PreencheTela, so a save runs the reload twice.
        /// </summary>
        protected async void AbrirFiltros()
        {
            mapFragment.GetMapAsync(this);
            mapFragment.View.GetDrawingCache(true);

            // The returned container is the same object the dialog edited in place.
            this.Filtros = await AbrirFiltros(this.Filtros);
            VerificarSeOsFiltrosEstaoEmUso();

            await PreencheTela();
        }

        /// <summary>
        /// The selector callbacks edit the passed container directly, and the task completes with
        /// that same container when Salvar is pressed. Because the parameter shadows the field,
        /// passing the field means the field's object is edited. A null argument gets a fresh
        /// container. Any exception while building the dialog shows a message and returns null
        /// instead of a task.
        /// </summary>
        protected Task<ContainerFiltroClima> AbrirFiltros(ContainerFiltroClima Filtros)
        {
            View filtroView = null;

            if (Filtros == null)
            {
                Filtros = new ContainerFiltroClima();
            }

            // The Salvar button is what completes this.
            TaskCompletionSource<ContainerFiltroClima> tcs = new TaskCompletionSource<ContainerFiltroClima>();

            try
            {
                using var inflater = this.LayoutInflater;
                using (filtroView = inflater.Inflate(Resource.Layout.clima_filtro, null))
                {
                    TableLayout table_filtro = filtroView.FindViewById<TableLayout>(Resource.Id.Filtro_TableLayout);

                    // The partner label uses the configurable partner term instead of a fixed
                    // resource.
                    filtroView.FindViewById<TextView>(Resource.Id.Lbl_Parceiro).Text = NOMENCLATURA_PARCEIRO;

                    var ovTXT_Parceiro = filtroView.FindViewById<CustomFormEditText>(Resource.Id.Ov_Parceiro);
                    var ovTXT_Propriedade = filtroView.FindViewById<CustomFormEditText>(Resource.Id.Ov_Propriedade);
                    var ovTXT_TalhaoFisico = filtroView.FindViewById<CustomFormEditText>(Resource.Id.Ov_TalhaoFisico);

                    #region validação

                    FormElements = el.ItensMenu(table_filtro, false, false, false);
                    fv.PrepareValidation(FormElements, false, true);

                    #endregion

                    #region ovParceiro

                    // Loads the full partner list with an empty search, then opens the selector.
                    // The selector takes a callback for choosing an item, one for searching by
                    // text and one for clearing. Choosing or clearing a partner also resets
                    // property and plot, because both are looked up under the partner's ID.
                    ovTXT_Parceiro.Click += async (sender, e) =>
                    {
                        var carregamento_Selector = await DroidUtils.EditText(async () => (await MapasBO.BuscarParceirosAsync("")).ToList(), sender, true);

                        await abreSeletorPopupLimitadoAsync(
                       this.NOMENCLATURA_PARCEIRO, carregamento_Selector, (View)sender,
                       (s1, e1) =>
                       {
                           // The chosen row is read from the adapter at the clicked position and
                           // cast to Parceiro.
                           Filtros.ParceiroEntidade = e1.Parent.GetItemAtPosition(e1.Position).Cast<Parceiro>();
                           Filtros.IDParceiro = Filtros.ParceiroEntidade.IDParceiro;
                           ovTXT_Parceiro.Text = Filtros.ParceiroEntidade.nome;

                           // The property belonged to the old partner, so it is cleared, with -1
                           // marking no ID.
                           Filtros.PropriedadeEntidade = null;
                           Filtros.IDPropriedade = -1;
                           ovTXT_Propriedade.Text = "";

                           Filtros.TalhaoFisicoEntidade = null;
                           Filtros.IDTalhaoFisico = -1;
                           ovTXT_TalhaoFisico.Text = "";
                       },
                           async (descricao) => (await MapasBO.BuscarParceirosAsync(descricao)).ToList(),
                           null,
                           (ev, ar) =>
                           {
                               // Clearing resets all three levels together.
                               Filtros.ParceiroEntidade = null;
                               Filtros.IDParceiro = -1;
                               ovTXT_Parceiro.Text = "";

                               Filtros.PropriedadeEntidade = null;
                               Filtros.IDPropriedade = -1;
                               ovTXT_Propriedade.Text = "";

                               Filtros.TalhaoFisicoEntidade = null;
                               Filtros.IDTalhaoFisico = -1;
                               ovTXT_TalhaoFisico.Text = "";
                           });
                    };

                    // Shows the current selection when the dialog opens; the text is null when no
                    // partner is set.
                    ovTXT_Parceiro.Text = Filtros.ParceiroEntidade?.nome;

                    #endregion

                    #region ovPropriedade

                    // Requires a partner first and shows a prompt otherwise. Both the first load
                    // and the text search are scoped by Filtros.IDParceiro.
                    ovTXT_Propriedade.Click += async (sender, e) =>
                    {
                        if (Filtros.ParceiroEntidade == null)
                        {
                            DCUtils.MostraMensagem("Selecione um " + this.NOMENCLATURA_PARCEIRO + "...");
                            return;
                        }
                        var carregamento_Selector = await DroidUtils.EditText(async () => (await MapasBO.BuscarPropriedadesAsync("", Filtros.IDParceiro)).ToList(), sender, true);

                        await abreSeletorPopupLimitadoAsync(
                       this.GetString(Resource.String.lblPropriedade), carregamento_Selector, (View)sender,
                       (s1, e1) =>
                       {
                           Filtros.PropriedadeEntidade = e1.Parent.GetItemAtPosition(e1.Position).Cast<Propriedade>();
                           // Loads the property's unit of measure and attaches it to the property
                           // entity before it is stored.
                           Filtros.PropriedadeEntidade.UnidadeDeMedidaEntidade = UnidadeDeMedidaBO.Get(Filtros.PropriedadeEntidade.idunidadedemedida);
                           Filtros.IDPropriedade = Filtros.PropriedadeEntidade.IDPropriedade;
                           ovTXT_Propriedade.Text = Filtros.PropriedadeEntidade.descricao;

                           // A new property invalidates the plot, so only the plot is reset here.
                           Filtros.TalhaoFisicoEntidade = null;
                           Filtros.IDTalhaoFisico = -1;
                           ovTXT_TalhaoFisico.Text = "";
                       },
                           async (descricao) => (await MapasBO.BuscarPropriedadesAsync(descricao, Filtros.IDParceiro)).ToList(),
                           null,
                           (ev, ar) =>
                           {
                               Filtros.PropriedadeEntidade = null;
                               Filtros.IDPropriedade = -1;
                               ovTXT_Propriedade.Text = "";

                               Filtros.TalhaoFisicoEntidade = null;
                               Filtros.IDTalhaoFisico = -1;
                               ovTXT_TalhaoFisico.Text = "";
                           });
                    };

                    ovTXT_Propriedade.Text = Filtros.PropriedadeEntidade?.descricao;

                    #endregion



                    #region ovTalhaoFisico

                    // Needs both a partner and a property, checked in that order so the prompt
                    // names the first missing level.
                    ovTXT_TalhaoFisico.Click += async (sender, e) =>
                    {
                        if (Filtros.ParceiroEntidade == null)
                        {
                            DCUtils.MostraMensagem("Selecione um " + this.NOMENCLATURA_PARCEIRO + "...");
                            return;
                        }
                        else if (Filtros.PropriedadeEntidade == null)
                        {
                            DCUtils.MostraMensagem("Selecione uma " + this.GetString(Resource.String.lblPropriedade) + "...");
                            return;
                        }
                        // The initial load also passes the property's link ID when it has one; the
                        // search lambda below does not pass it.
                        var carregamento_Selector = await DroidUtils.EditText(async () => (await MapasBO.BuscarTalhoesAsync("", Filtros.IDParceiro, -1, Filtros.IDPropriedade, Filtros.PropriedadeEntidade.vi_idVinculoImobiliario ?? -1)).ToList(), sender, true);

                        await abreSeletorPopupLimitadoAsync(
                       this.GetString(Resource.String.lblTalhão), carregamento_Selector, (View)sender,
                       async (s1, e1) =>
                       {
                           // Stores the chosen plot's entity, ID and name. Nothing above it is
                           // reset.
                           Filtros.TalhaoFisicoEntidade = e1.Parent.GetItemAtPosition(e1.Position).Cast<Talhaofisico>();
                           Filtros.IDTalhaoFisico = Filtros.TalhaoFisicoEntidade.idtalhaofisico;
                           ovTXT_TalhaoFisico.Text = Filtros.TalhaoFisicoEntidade.Nome;
                       },
                           async (descricao) => (await MapasBO.BuscarTalhoesAsync(descricao, Filtros.IDParceiro, -1, Filtros.IDPropriedade)).ToList(),
                           null,
                           (ev, ar) =>
                           {
                               Filtros.TalhaoFisicoEntidade = null;
                               Filtros.IDTalhaoFisico = -1;
                               ovTXT_TalhaoFisico.Text = "";
                           });
                    };

                    // Pre-fills the plot name when one is already chosen.
                    ovTXT_TalhaoFisico.Text = Filtros.TalhaoFisicoEntidade?.Nome;

                    #endregion

                    // Not cancelable, so only the two buttons close the dialog.
                    AlertDialog.Builder builder = new AlertDialog.Builder(this);
                    builder.SetView(filtroView);
                    builder.SetTitle(Resource.String.lblFiltro);
                    builder.SetCancelable(false);

                    var alert = builder.Create();

                    // Completes the task first, then dismisses the dialog and reloads with the
                    // saved filter.
                    alert.SetButton(GetString(Resource.String.lblSalvar), async (sender, args) =>
                    {
                        tcs.SetResult(Filtros);
                        ((Dialog)sender).Dismiss();
                        await PreencheTela();
                    });

                    // Dismisses and reloads with Filtros as it currently stands.
                    alert.SetButton2(GetString(Resource.String.lblCancelar), async (sender, args) =>
                    {
                        ((Dialog)sender).Dismiss();
                        await PreencheTela();
                    });

                    alert.Show();

                    // Returned while the dialog is still open; callers resume when Salvar
                    // completes it.
                    return tcs.Task;
                }
            }
            catch (Exception ex)
            {
                // The null returned on failure reaches the caller in place of a task.
                DroidUtils.MostraMensagem(ex.Message);

                return null;
            }
        }

        #region Maps

        private void InicializaMap()
        {
            try
            {
                // Looks up the fragment by the "Clima_Mapa" tag, so an existing fragment is reused
                // instead of adding a second one to the layout.
                mapFragment = FragmentManager.FindFragmentByTag("Clima_Mapa") as MapFragment;

                if (mapFragment == null)
                {
                    var googleMapOptions = Maps.InicializaGoogleMapOptions();
                    // Zoom gestures start disabled; OnMapReady turns them on.
                    googleMapOptions.InvokeZoomGesturesEnabled(false);

                    mapFragment = MapFragment.NewInstance(googleMapOptions);

                    var trasaction = FragmentManager.BeginTransaction();
                    trasaction.Add(Resource.Id.Clima_FragmentLayout, mapFragment, "Clima_Mapa");
                    trasaction.Commit();
                }

                // Maps calls OnMapReady on this activity once the map is available.
                mapFragment.GetMapAsync(this);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// Uses only the last known location, without requesting a new fix. When that is null,
        /// Latitude and Longitude keep whatever they held before. Each failure kind clears both
        /// coordinates and shows a message naming its exception type.
        /// </summary>
        private async Task RecuperaLocalizacaoAtual()
        {
            try
            {
                var location = await Geolocation.GetLastKnownLocationAsync();

                if (location != null)
                {
                    // Stored with the current culture's ToString and sent as-is to the weather
                    // clients.
                    Latitude = location.Latitude.ToString();
                    Longitude = location.Longitude.ToString();
                }
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                Latitude = null;
                Longitude = null;

                // Handle not supported on device exception
                DroidUtils.MostraMensagem("FeatureNotSupportedException @ GetCurrentLocation: " + fnsEx.Message);
            }
            catch (FeatureNotEnabledException fneEx)
            {
                Latitude = null;
                Longitude = null;

                // Handle not enabled on device exception
                DroidUtils.MostraMensagem("FeatureNotEnabledException @ GetCurrentLocation: " + fneEx.Message);
            }
            catch (PermissionException pEx)
            {
                Latitude = null;
                Longitude = null;

                // Handle permission exception
                DroidUtils.MostraMensagem("PermissionException @ GetCurrentLocation: " + pEx.Message);
            }
            catch (Exception ex)
            {
                Latitude = null;
                Longitude = null;

                // Unable to get location
                DroidUtils.MostraMensagem("Exception @ GetCurrentLocation: " + ex.Message);
            }
        }

        #endregion

        /// <summary>
        /// Blocking method, run from Task.Run in PreencheTela so its Wait calls do not block the UI
        /// thread. With BuscarLocal true, the place name is the first reverse-geocoding match, or
        /// "Local desconhecido" when there is none. Otherwise it is the property's city, or "Local
        /// não requisitado" when there is no property or city. On any error it shows the message
        /// through RunOnUiThread, because it is on a worker thread, and returns an empty container;
        /// PreencheTela then checks its Preenchido flag.
        /// </summary>
        private ContainerDadosClima GetDadosClimaticos(bool BuscarLocal = false)
        {
            try
            {
                OneCallClient OneCallClient = new OneCallClient();

                var task = Task.Run(async () => await OneCallClient.GetWeatherByLatLon(Latitude, Longitude));
                // Wait wraps a failure from the client in an AggregateException, whose message is
                // the one the catch shows.
                task.Wait();

                var resultado = task.Result;

                var cidadeAtual = "Local não requisitado";

                if (BuscarLocal)
                {
                    GeocodingClient geocodingClient = new GeocodingClient();

                    // Only the first element of the result is used below.
                    var task1 = Task.Run(async () => await geocodingClient.GetReverseGeocodingByLatLon(Latitude, Longitude, 1));
                    task1.Wait();

                    var resultado1 = task1.Result;

                    cidadeAtual = "Local desconhecido";

                    if (resultado1 != null && resultado1.Count > 0)
                    {
                        cidadeAtual = resultado1[0].Name;
                    }
                }
                else if (Filtros.PropriedadeEntidade != null && Filtros.PropriedadeEntidade.CidadeEntidade != null)
                {
                    cidadeAtual = Filtros.PropriedadeEntidade.CidadeEntidade.Descricao;
                }

                // Turns the raw forecast and the chosen place name into the container the screen
                // and report read.
                return OneCallUtil.OrganizaDadosClimaticosEmContainerDadosClima(resultado, cidadeAtual);
            }
            catch (Exception ex)
            {
                RunOnUiThread(() => DroidUtils.MostraMensagem(ex.Message));

                return new ContainerDadosClima();
            }
        }

        /// <summary>
        /// Shows a progress overlay, then picks one of two branches. Without a property, it uses
        /// the device location and the plain header. With a property, it runs OnMapReady for
        /// coordinates and shows the map header. Both branches fill the shared tabs. Any exception,
        /// including the thrown "no data" one, becomes a message and leaves the views as they were;
        /// the overlay is always dismissed.
        /// </summary>
        private async Task PreencheTela()
        {
            TransparentProgressDialog tpd = new TransparentProgressDialog(this, Resource.Drawable.ic_loading_1);
            tpd.Show();

            try
            {
                // No property selected means weather for the device position, with the map hidden.
                if (Filtros.PropriedadeEntidade == null)
                {
                    await RecuperaLocalizacaoAtual();

                    isMapVisible = false;

                    // The blocking fetch runs on the thread pool; the await resumes on the UI
                    // thread so views can be updated.
                    ContainerDadosClima = await Task.Run(() => GetDadosClimaticos(true));
                    if (!ContainerDadosClima.Preenchido)
                    {
                        throw new Exception(Drarator.Commom.TZ.TXT_CLIMA_ERRO_RECUPERACAODEDADOSCLIMATICOS());
                    }

                    Title = Drarator.Commom.TZ.MENU_CLIMA();

                    // Swaps which header table is visible and hides the map container.
                    FindViewById<TableLayout>(Resource.Id.Clima_Tl_SemPropriedade_Parent).Visibility = ViewStates.Visible;
                    FindViewById<TableLayout>(Resource.Id.Clima_Tl_ComPropriedade_Parent).Visibility = ViewStates.Gone;
                    FindViewById<TableLayout>(Resource.Id.Clima_FragmentLayout).Visibility = ViewStates.Gone;

                    FindViewById<TextView>(Resource.Id.Clima_SemPropriedade_Cidade).Text = ContainerDadosClima.Agora_Local;
                    FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Cidade).Visibility = ViewStates.Gone;

                    // The day name and date follow the current culture, and the first letter is
                    // then uppercased. Under pt-BR, for example, a Monday 3 March gives
                    // "Segunda-feira, 03/03".
                    FindViewById<TextView>(Resource.Id.Clima_SemPropriedade_Data).Text = $"{ContainerDadosClima.Agora_DataHora:dddd, dd/MM}".FirstLetterToUpperCase();
                    // The icon is looked up by drawable name built from "clima_" and the icon code
                    // in the container.
                    FindViewById<ImageView>(Resource.Id.Clima_SemPropriedade_Icone).SetImageResource(
                        Application.Resources.GetIdentifier("clima_" + ContainerDadosClima.Agora_Icone, "drawable", Application.PackageName));

                    FindViewById<TextView>(Resource.Id.Clima_SemPropriedade_Temperatura).Text = ContainerDadosClima.Agora_Temperatura ?? "";
                }
                else
                {
                    // Drawing the property runs first so Latitude and Longitude are set before the
                    // weather request; the camera step is posted to the map view, so the request
                    // waits until that step signals it has run.
                    var pronto = coordenadasProntas = new TaskCompletionSource<bool>();
                    // If no map has arrived yet, googleMapAux is null. OnMapReady then fails
                    // inside its try and its catch completes pronto, so this await still returns.
                    OnMapReady(googleMapAux);
                    await pronto.Task;

                    isMapVisible = true;

                    ContainerDadosClima = await Task.Run(() => GetDadosClimaticos(false));
                    if (!ContainerDadosClima.Preenchido)
                    {
                        throw new Exception(Drarator.Commom.TZ.TXT_CLIMA_ERRO_RECUPERACAODEDADOSCLIMATICOS());
                    }

                    // ParceiroEntidade is set here: a property can only be chosen after a partner,
                    // and clearing the partner clears the property.
                    Title = Filtros.ParceiroEntidade.nome.ToUpperInvariant();

                    FindViewById<TableLayout>(Resource.Id.Clima_Tl_SemPropriedade_Parent).Visibility = ViewStates.Gone;
                    FindViewById<TableLayout>(Resource.Id.Clima_Tl_ComPropriedade_Parent).Visibility = ViewStates.Visible;
                    FindViewById<TableLayout>(Resource.Id.Clima_FragmentLayout).Visibility = ViewStates.Visible;
                    FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Data).Text = $"{ContainerDadosClima.Agora_DataHora:dddd, dd/MM}".FirstLetterToUpperCase();
                    FindViewById<ImageView>(Resource.Id.Clima_ComPropriedade_Icone).SetImageResource(Application.Resources.GetIdentifier("clima_" + ContainerDadosClima.Agora_Icone, "drawable", Application.PackageName));

                    FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Temperatura).Text = ContainerDadosClima.Agora_Temperatura ?? "";

                    #region Propriedade

                    if(Filtros.PropriedadeEntidade != null)
                    {
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Cidade).Visibility = ViewStates.Visible;
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Cidade).Text = Filtros.PropriedadeEntidade?.CidadeEntidade?.Descricao;
                    } else
                    {
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Cidade).Visibility = ViewStates.Gone;
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Cidade).Text = "";
                    }

                    #endregion

                    #region TalhaoFisico

                    // With no plot, the location line shows the property and the plot line is
                    // hidden. With a plot, the plot line shows the property and the location line
                    // shows the plot name.
                    if (Filtros.TalhaoFisicoEntidade == null)
                    {
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Talhao).Visibility = ViewStates.Gone;
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Talhao).Text = "";
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Localizacao).Text = Filtros.PropriedadeEntidade?.descricao;
                    }
                    else
                    {
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Talhao).Visibility = ViewStates.Visible;
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Talhao).Text = Filtros.PropriedadeEntidade?.descricao;
                        FindViewById<TextView>(Resource.Id.Clima_ComPropriedade_Localizacao).Text = Filtros.TalhaoFisicoEntidade.Nome;
                    }

                    #endregion
                }

                // Every reload returns to the today tab with all scroll views at the top.
                FindViewById<TabHost>(Resource.Id.Clima_TabHost).SetCurrentTabByTag("hoje");

                foreach (var scrollView in scrollviews)
                {
                    scrollView.ScrollTo(0, 0);
                }

                FindViewById<TextView>(Resource.Id.Clima_hoje_Chuva).Text = ContainerDadosClima.Agora_ChuvaAcumulada;
                FindViewById<TextView>(Resource.Id.Clima_hoje_Vento).Text = ContainerDadosClima.Agora_VentoVelocidade;
                FindViewById<TextView>(Resource.Id.Clima_hoje_Umidade).Text = ContainerDadosClima.Agora_Umidade;

                var Clima_Container_Grafico_Temperatura = FindViewById<LinearLayout>(Resource.Id.Clima_Container_Grafico_Temperatura);
                Grafico_Temperatura(Clima_Container_Grafico_Temperatura, ContainerDadosClima.HojeTemperatura);

                var Clima_Container_Grafico_Chuva = FindViewById<LinearLayout>(Resource.Id.Clima_Container_Grafico_Chuva);
                Grafico_Chuva(Clima_Container_Grafico_Chuva, ContainerDadosClima.HojeChuva);

                var Clima_Container_Grafico_Vento = FindViewById<LinearLayout>(Resource.Id.Clima_Container_Grafico_Vento);
                Grafico_Vento(Clima_Container_Grafico_Vento, ContainerDadosClima.HojeVento);

                // The first entry of Diario feeds the tomorrow tab's totals. An empty Diario
                // throws here, and the outer catch shows the message.
                FindViewById<TextView>(Resource.Id.Clima_amanha_Chuva).Text = ContainerDadosClima.Diario[0].Chuva;
                FindViewById<TextView>(Resource.Id.Clima_amanha_Vento).Text = ContainerDadosClima.Diario[0].VentoVelocidade;
                FindViewById<TextView>(Resource.Id.Clima_amanha_Umidade).Text = ContainerDadosClima.Diario[0].Umidade;

                var Clima_Container_Grafico_Temperatura_amanha = FindViewById<LinearLayout>(Resource.Id.Clima_Container_Grafico_Temperatura_amanha);
                Grafico_Temperatura(Clima_Container_Grafico_Temperatura_amanha, ContainerDadosClima.AmanhaTemperatura);

                var Clima_Container_Grafico_Chuva_amanha = FindViewById<LinearLayout>(Resource.Id.Clima_Container_Grafico_Chuva_amanha);
                Grafico_Chuva(Clima_Container_Grafico_Chuva_amanha, ContainerDadosClima.AmanhaChuva);

                var Clima_Container_Grafico_Vento_amanha = FindViewById<LinearLayout>(Resource.Id.Clima_Container_Grafico_Vento_amanha);
                Grafico_Vento(Clima_Container_Grafico_Vento_amanha, ContainerDadosClima.AmanhaVento);

                // The seven-day list gets the whole container; the adapter chooses what to show.
                FindViewById<ListView>(Resource.Id.Clima_sem_Lv_Diario).Adapter = new global::com.pelnedex.crm.adapters.clima.ClimaDiarioAdapter(this, ContainerDadosClima);
            }
            catch (Exception ex)
            {
                DroidUtils.MostraMensagem(ex.Message);
            }
            finally
            {
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Draws one column per hourly reading. Each column's bitmap holds a dot, a half-segment
        /// toward the previous reading, a half-segment toward the next one, and a label;
        /// neighbouring half-segments meet at the column border, forming one polyline. The vertical
        /// position is 170 minus the temperature index. Example: min 18, max 30, reading 24 gives
        /// index (6 × 120) / 12 + 10 = 70, so the dot sits at y = 100, with y growing downward.
        /// </summary>
        private void Grafico_Temperatura(LinearLayout Grafico_Temperatura, List<DeHoraEmHoraTemperatura> temperaturas)
        {
            Grafico_Temperatura.RemoveAllViews();

            // Max and Min throw InvalidOperationException on an empty list, and that exception
            // reaches PreencheTela's catch.
            double TemperaturaMaximaNoPeriodo = temperaturas.Select(c => c.Temperatura).Max();
            double TemperaturaMinimaNoPeriodo = temperaturas.Select(c => c.Temperatura).Min();

            // With a 62-wide section, the center x is 31.
            int metadeSecao = GRAFICO_LARGURA_SECAO / 2;
            // The bottom 30 units are left for the hour label; the drawing area is 170 high.
            int GRAFICO_ALTURA_MENOS_AS_CAIXINHAS = GRAFICO_ALTURA - 30;

            int posicao_vertical_anterior = 0;

            for (int i = 0; i < temperaturas.Count; i++)
            {
                var layoutsecao = this.LayoutInflater.Inflate(Resource.Layout.clima_temperatura, null);

                layoutsecao.LayoutParameters = new LinearLayout.LayoutParams(GRAFICO_LARGURA_SECAO_PX, GRAFICO_ALTURA_PX);

                var layoutsecao_imagem = layoutsecao.FindViewById<ImageView>(Resource.Id.Temperatura_Imagem);

                var temperaturaAtual = temperaturas[i];

                var indiceTemperraturaAtual = RecuperaIndiceDeTemperatura(temperaturaAtual.Temperatura, TemperaturaMaximaNoPeriodo, TemperaturaMinimaNoPeriodo);

                var temperaturaAtualArredondadaParaInteiro = Math.Round(temperaturaAtual.Temperatura);

                var posicao_vertical_atual = GRAFICO_ALTURA_MENOS_AS_CAIXINHAS - indiceTemperraturaAtual;

                // For the last reading the next index stays 0. Its position is then 170, but no
                // next segment is drawn, so that value goes unused.
                DeHoraEmHoraTemperatura temperaturaProxima = null;
                int indice_Temperatura_Proxima = 0;

                if (i < temperaturas.Count - 1)
                {
                    temperaturaProxima = temperaturas[i + 1];
                    indice_Temperatura_Proxima = RecuperaIndiceDeTemperatura(temperaturaProxima.Temperatura, TemperaturaMaximaNoPeriodo, TemperaturaMinimaNoPeriodo);
                }

                var posicao_vertical_proxima = GRAFICO_ALTURA_MENOS_AS_CAIXINHAS - indice_Temperatura_Proxima;

                // The bitmap is 62 by 170 pixels, using the dp numbers directly as pixel sizes.
                using (var bitmapTemperatura = Bitmap.CreateBitmap(GRAFICO_LARGURA_SECAO, GRAFICO_ALTURA_MENOS_AS_CAIXINHAS, Bitmap.Config.Argb8888))
                {
                    var canvasTemperatura = new Canvas(bitmapTemperatura);

                    canvasTemperatura.DrawCircle(metadeSecao, posicao_vertical_atual, 5, GRAFICO_TEMPERATURA_COR);

                    if (i > 0)
                    {
                        // Starts at x = -31, the previous column's center in this column's
                        // coordinates. Only the part from x = 0 to the dot falls inside the
                        // bitmap, and it continues the previous column's right-hand segment.
                        canvasTemperatura.DrawLine(-metadeSecao, posicao_vertical_anterior, metadeSecao, posicao_vertical_atual, GRAFICO_TEMPERATURA_COR);
                    }

                    if (i < temperaturas.Count - 1)
                    {
                        // Ends at x = 93, the next column's center. The part beyond x = 62 is
                        // clipped and redrawn by the next column's left-hand segment.
                        canvasTemperatura.DrawLine(metadeSecao, posicao_vertical_atual, metadeSecao * 3, posicao_vertical_proxima, GRAFICO_TEMPERATURA_COR);
                    }

                    // Math.Round uses banker's rounding by default, so 24.5 shows as 24 and 25.5
                    // as 26. The label sits 15 px left of and above the dot.
                    canvasTemperatura.DrawText($"{temperaturaAtualArredondadaParaInteiro}º", metadeSecao - 15, posicao_vertical_atual - 15, GRAFICO_TEMPERATURA_CORTEXTO);

                    layoutsecao_imagem.SetImageBitmap(bitmapTemperatura);
                }

                // The next column's left segment starts from this height.
                posicao_vertical_anterior = posicao_vertical_atual;

                layoutsecao.FindViewById<TextView>(Resource.Id.Temperatura_Hora).Text = temperaturaAtual.Hora;

                Grafico_Temperatura.AddView(layoutsecao);
            }

            Grafico_Temperatura.Invalidate();
        }

        /// <summary>
        /// Maps the reading linearly onto 10 to 130: the minimum gives 10 and the maximum gives 120
        /// + 10 = 130. The result is truncated to int.
        /// </summary>
        private int RecuperaIndiceDeTemperatura(double TemperaturaAtual, double TemperaturaMaximaNoPeriodo, double TemperaturaMinimaNoPeriodo, int AlturaMaxima = 120, int AlturaMinima = 10)
        {
            return (int)(((TemperaturaAtual - TemperaturaMinimaNoPeriodo) * AlturaMaxima) / (TemperaturaMaximaNoPeriodo - TemperaturaMinimaNoPeriodo)) + AlturaMinima;
        }

        /// <summary>
        /// Each hour gets an inflated column with the rounded rain value, the hour, and an icon
        /// named clima_chuva_ plus the rain index.
        /// </summary>
        private void Grafico_Chuva(LinearLayout Clima_Container_Grafico_Chuva, List<DeHoraEmHoraChuva> chuvas)
        {
            Clima_Container_Grafico_Chuva.RemoveAllViews();

            double ChuvaMaximaNoPeriodo = chuvas.Select(c => c.Chuva).Max();

            foreach (var chuva in chuvas)
            {
                var indice_chuva = RecuperaIndiceDeChuva(chuva.Chuva, ChuvaMaximaNoPeriodo);

                var chuvaAtualArredondadaParaInteiro = Math.Round(chuva.Chuva);

                var layoutsecao = this.LayoutInflater.Inflate(Resource.Layout.clima_grafico_chuva, null);

                layoutsecao.LayoutParameters = new LinearLayout.LayoutParams(GRAFICO_LARGURA_SECAO_PX, GRAFICO_ALTURA_PX);

                layoutsecao.FindViewById<TextView>(Resource.Id.Clima_Chuva_Valor).Text = $"{chuvaAtualArredondadaParaInteiro}";
                layoutsecao.FindViewById<TextView>(Resource.Id.Clima_Chuva_Hora).Text = chuva.Hora;
                layoutsecao.FindViewById<ImageView>(Resource.Id.Chuva_Icone).SetImageResource(
                    Application.Resources.GetIdentifier($"clima_chuva_{indice_chuva}", "drawable", Application.PackageName));

                Clima_Container_Grafico_Chuva.AddView(layoutsecao);
            }

            Clima_Container_Grafico_Chuva.Invalidate();
        }

        /// <summary>
        /// The scale maximum is the period's rounded maximum, but at least 10, and the share is
        /// rounded to the nearest tenth of 100. Example: max 4.2 becomes 10, and 3.6 gives 36%,
        /// rounded to 40, so the icon is clima_chuva_40. With max 25, a reading of 12 gives 48%,
        /// which becomes 50. Banker's rounding sends 45% to 40.
        /// </summary>
        private int RecuperaIndiceDeChuva(double ChuvaAtual, double ChuvaMaximaNoPeriodo, int MinimoChuvaAConsiderar = 10)
        {
            ChuvaMaximaNoPeriodo = Math.Max(Math.Round(ChuvaMaximaNoPeriodo), MinimoChuvaAConsiderar);

            return ((int)Math.Round((ChuvaAtual / ChuvaMaximaNoPeriodo) * 100 / 10, 0)) * 10;
        }

        /// <summary>
        /// Each hour gets a column with a bar whose height in dp equals the wind index, the rounded
        /// speed, the hour, and an arrow rotated to the wind direction.
        /// </summary>
        private void Grafico_Vento(LinearLayout Clima_Container_Grafico_Vento, List<DeHoraEmHoraVento> ventos)
        {
            Clima_Container_Grafico_Vento.RemoveAllViews();

            double VentoMaximoNoPeriodo = ventos.Select(c => c.Velocidade).Max();

            foreach (var vento in ventos)
            {
                var indice_Vento = RecuperaIndiceDeVento(vento.Velocidade, VentoMaximoNoPeriodo);

                var ventoAtualArredondadaParaInteiro = Math.Round(vento.Velocidade);

                // The direction text is split on '|' and its first part parsed as whole degrees.
                // Non-numeric text throws FormatException, which reaches PreencheTela's catch.
                var graus_Direcao = System.Convert.ToInt32(vento.Direcao.Split('|')[0]);

                var layoutsecao = this.LayoutInflater.Inflate(Resource.Layout.clima_grafico_vento, null);

                layoutsecao.LayoutParameters = new LinearLayout.LayoutParams(GRAFICO_LARGURA_SECAO_PX, GRAFICO_ALTURA_PX);

                // The bar is 16 dp wide and as many dp tall as the index; the index itself is a
                // 0-100 percentage.
                layoutsecao.FindViewById<LinearLayout>(Resource.Id.Vento_Imagem_LinearLayout).LayoutParameters = new LinearLayout.LayoutParams(Convert_dp2px(16), Convert_dp2px(indice_Vento));

                layoutsecao.FindViewById<TextView>(Resource.Id.Clima_Vento_Valor).Text = $"{ventoAtualArredondadaParaInteiro}";
                // Subtracts 90 from the degrees, so a direction of 180 rotates the arrow view by
                // 90.
                layoutsecao.FindViewById<TextView>(Resource.Id.Clima_Vento_Imagem).Rotation = graus_Direcao - 90;
                layoutsecao.FindViewById<TextView>(Resource.Id.Clima_Vento_Hora).Text = vento.Hora;

                Clima_Container_Grafico_Vento.AddView(layoutsecao);
            }

            Clima_Container_Grafico_Vento.Invalidate();
        }
        /// <summary>
        /// Same floor of 10 for the maximum, but the share is truncated instead of rounded.
        /// Example: max 6 becomes 10, and 4.5 gives 45. With max 18.4, which rounds to 18, a
        /// reading of 18.4 gives 102.
        /// </summary>
        private int RecuperaIndiceDeVento(double VentoAtual, double VentoMaximoNoPeriodo, int MinimoVentoAConsiderar = 10)
        {
            VentoMaximoNoPeriodo = Math.Max(Math.Round(VentoMaximoNoPeriodo), MinimoVentoAConsiderar);

            return (int)((VentoAtual / VentoMaximoNoPeriodo) * 100);
        }

        /// <summary>
        /// Both actions are async void and fire without waiting; every selection is still passed on
        /// to the base.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.MenuClimaRelatorio:
                    CriarRelatorio();
                    break;
                case Resource.Id.MenuClimaFiltro:
                    AbrirFiltros();
                    break;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Builds RelatorioClima.pdf from the last loaded forecast, the current filter and the map
        /// snapshot, then opens it with the report's intent. EndPDF runs whether or not the report
        /// succeeds.
        /// </summary>
        private async void CriarRelatorio()
        {

            TransparentProgressDialog tpd = null;
            tpd = new TransparentProgressDialog(this, Resource.Drawable.ic_loading_1);
            tpd.Show();

            var pdf = new RelatorioClimaPDF(this, string.Format("RelatorioClima.pdf"));
            pdf.BeginPDF();

            try
            {
                // The static snapshot may show a property from an earlier view, so it is discarded
                // while the map is hidden. The static value stays cleared afterwards.
                if (!isMapVisible)
                    bitmapData = null;

                pdf.CreateReport(ContainerDadosClima, Filtros, bitmapData);
                StartActivity(pdf.GetIntent());
            }
            catch (Exception ex)
            {
                DCUtils.MostraMensagem(string.Empty, ex.Message);
                tpd.Dismiss();
            }
            finally
            {
                pdf.EndPDF();
                tpd.Dismiss();
            }
        }

        /// <summary>
        /// Called by Maps through GetMapAsync and directly by PreencheTela. It configures the map
        /// and remembers it. Without a partner and property it signals and stops. Otherwise it
        /// loads the city if missing, loads the outline points, draws the polygons, and posts a
        /// camera step that also sets Latitude and Longitude for the weather request.
        /// </summary>
        public async void OnMapReady(GoogleMap googleMap)
        {
            // The reload waiting on this call; a later reload gets its own.
            var pronto = coordenadasProntas;
            try
            {
                googleMap.UiSettings.ZoomGesturesEnabled = true;
                googleMap.MapType = GoogleMap.MapTypeSatellite;

                googleMap.SetOnPolygonClickListener(this);
                googleMap.SetOnCameraMoveListener(this);
                googleMap.SetOnMapLoadedCallback(this);

                googleMapAux = googleMap;

                // Device-location mode needs no drawing, so the waiting reload can continue at
                // once.
                if (Filtros.ParceiroEntidade == null || Filtros.PropriedadeEntidade == null)
                {
                    pronto?.TrySetResult(true);
                    return;
                }

                if (Filtros.PropriedadeEntidade.CidadeEntidade == null)
                {
                    // Fills in the city from IDCidade; the fallback coordinates and the city label
                    // both depend on it.
                    Filtros.PropriedadeEntidade.CidadeEntidade = await new CidadeBO().GetAsync(Filtros.PropriedadeEntidade.IDCidade);
                }

                var listaPontos = new List<PropriedadePonto>();

                if (Filtros.PropriedadeEntidade != null)
                {
                    // Passes the selected plot's ID, or null when no plot is chosen.
                    listaPontos = await PropriedadePontoBO.GetListPorPropriedadeAsync(Filtros.IDPropriedade, Filtros.TalhaoFisicoEntidade?.idtalhaofisico);
                }

                var listaDePoligonos = new List<List<LatLngMaps>>();

                if (listaPontos.Count > 0)
                {
                    // Splits the ordered points into one or more vertex lists.
                    listaDePoligonos = ProcessaPontosCroqui(listaPontos);

                    if (listaDePoligonos != null && listaDePoligonos.Count > 0)
                    {
                        GerarCroqui(googleMap, listaDePoligonos, "TALHAOFISICO");
                    }
                }

                // Runs after the map view's pending layout. NewLatLngBounds without explicit size
                // needs a laid-out map.
                mapFragment.View.Post(
                    () =>
                    {
                        try
                        {
                            CameraUpdate cameraUpdate = null;

                            // Every vertex of every polygon widens the bounds; 20 is the padding
                            // in pixels around them.
                            if (listaDePoligonos != null && listaDePoligonos.Count > 0)
                            {
                                LatLngBounds.Builder builder = new LatLngBounds.Builder();

                                foreach (var poligono in listaDePoligonos)
                                {
                                    foreach (var coordenadas in poligono.Select((s) => new LatLng(s.latitude, s.longitude)))
                                    {
                                        builder.Include(coordenadas);
                                    }
                                }

                                var bounds = builder.Build();

                                cameraUpdate = CameraUpdateFactory.NewLatLngBounds(bounds, 20);

                                // The center of the drawn outlines becomes the point the weather
                                // request uses.
                                Latitude = bounds.Center.Latitude.ToString();
                                Longitude = bounds.Center.Longitude.ToString();
                            }
                            else
                            {
                                // No outline points, so it warns and centers on a single point
                                // instead.
                                DroidUtils.MostraMensagem(Drarator.Commom.TZ.TXT_CLIMA_AVISOSEMDADOS_PROPRIEDADE());

                                // Prefers the property's own coordinates, then the city's.
                                Latitude = Filtros.PropriedadeEntidade.latitude ?? Filtros.PropriedadeEntidade.CidadeEntidade.Latitude;
                                Longitude = Filtros.PropriedadeEntidade.longitude ?? Filtros.PropriedadeEntidade.CidadeEntidade?.Longitude;

                                if(string.IsNullOrEmpty(Latitude) || string.IsNullOrEmpty(Longitude))
                                {
                                    // Fixed coordinates used when neither property nor city
                                    // supplies a pair.
                                    Latitude = "-24.955062";
                                    Longitude = "-53.451188";
                                }

                                // Commas are turned into dots before an invariant parse, so
                                // "-24,5" and "-24.5" both read as -24.5.
                                double latitudeParaCentro = double.Parse(Latitude.Replace(",", "."), CultureInfo.InvariantCulture);
                                double longitudeParaCentro = double.Parse(Longitude.Replace(",", "."), CultureInfo.InvariantCulture);

                                // Zoom level 15 around the single point.
                                cameraUpdate = CameraUpdateFactory.NewLatLngZoom(new LatLng(latitudeParaCentro, longitudeParaCentro), 15);
                            }

                            if (cameraUpdate != null)
                            {
                                googleMap.MoveCamera(cameraUpdate);
                            }
                        }
                        catch (Exception ex)
                        {
                            DroidUtils.MostraMensagem(ex.Message);
                        }
                        finally
                        {
                            // Always signals, even after an error in the camera step, so
                            // PreencheTela's await resumes.
                            pronto?.TrySetResult(true);
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                // A failure before the post also signals, so the waiting reload is not left
                // pending.
                pronto?.TrySetResult(true);
                DroidUtils.MostraMensagem(ex.Message);
            }
        }

        /// <summary>
        /// Returns null for null or empty input. When more than one point has PontoInicio == 1, the
        /// ordered points are cut into a new polygon at each such start point. Otherwise all points
        /// form one polygon. Example: flags [1,0,0,1,0] give polygons of 3 and 2 vertices, while
        /// [1,0,0] gives one polygon of 3. Each vertex carries its point's plot ID as a string, or
        /// null.
        /// </summary>
        public static List<List<LatLngMaps>> ProcessaPontosCroqui(List<PropriedadePonto> pontos)
        {
            if (pontos == null || pontos.Count == 0)
            {
                return null;
            }

            List<LatLngMaps> listaPontosPoligono = new List<LatLngMaps>();
            List<List<LatLngMaps>> listaDePoligonos = new List<List<LatLngMaps>>();

            if (pontos.Where(s => s.PontoInicio == 1).Count() > 1)
            {
                foreach (var latlng in pontos)
                {
                    var pontoInicio = latlng.PontoInicio == 1;

                    if (pontoInicio)
                    {
                        // A start point closes the current polygon only when it already has
                        // vertices, so a leading start point does not add an empty polygon.
                        if (listaPontosPoligono.Count > 0)
                        {
                            listaDePoligonos.Add(listaPontosPoligono);
                            listaPontosPoligono = new List<LatLngMaps>();
                        }
                    }

                    // Stored coordinates may use comma or dot as the decimal separator; both parse
                    // the same way.
                    double latLngLatitude = double.Parse(latlng.Latitude.Replace(",", "."), CultureInfo.InvariantCulture);
                    double latLngLongitude = double.Parse(latlng.Longitude.Replace(",", "."), CultureInfo.InvariantCulture);

                    listaPontosPoligono.Add(new LatLngMaps(latLngLatitude, latLngLongitude, pontoInicio,
                        latlng.IDTalhaoFisico.HasValue ? latlng.IDTalhaoFisico.Value.ToString() : null, "TALHÃO FISICO"));
                }

                // The points after the last start point form the final polygon.
                if (listaPontosPoligono.Count > 0)
                {
                    listaDePoligonos.Add(listaPontosPoligono);
                }
            }
            else
            {
                foreach (var latlng in pontos)
                {
                    double latLngLatitude = double.Parse(latlng.Latitude.Replace(",", "."), CultureInfo.InvariantCulture);
                    double latLngLongitude = double.Parse(latlng.Longitude.Replace(",", "."), CultureInfo.InvariantCulture);

                    listaPontosPoligono.Add(new LatLngMaps(latLngLatitude, latLngLongitude, latlng.PontoInicio == 1,
                        latlng.IDTalhaoFisico.HasValue ? latlng.IDTalhaoFisico.Value.ToString() : null, "TALHÃO FISICO"));
                }

                listaDePoligonos.Add(listaPontosPoligono);
            }

            return listaDePoligonos;
        }

        /// <summary>
        /// An empty list returns before anything is removed, so outlines already on the map stay.
        /// Otherwise the old polygons are removed and each new vertex list becomes a map polygon
        /// tracked in the field.
        /// </summary>
        private void GerarCroqui(GoogleMap googleMap, List<List<LatLngMaps>> listaDePoligonos, string tipo)
        {
            if (listaDePoligonos == null || listaDePoligonos.Count == 0)
            {
                return;
            }
            RemovePoligonosDoMapa();

            foreach (var poligono in listaDePoligonos)
            {
                this.listaDePoligonos.Add(AdicionarPoligonoNoMapa(googleMap, poligono, tipo));
            }
        }
        private void RemovePoligonosDoMapa()
        {
            if (this.listaDePoligonos == null || this.listaDePoligonos.Count == 0)
            {
                return;
            }

            foreach (var poligono in this.listaDePoligonos)
            {
                // Removing each Polygon takes it off the map; the list is then replaced with a new
                // empty one.
                poligono.polygon.Remove();
            }

            this.listaDePoligonos = new List<PolygonMaps>();
        }
        /// <summary>
        /// Reads the plot ID from the polygon's first vertex and highlights the polygon when that
        /// ID equals the filtered plot. Only polygons with an ID are clickable. The ID string goes
        /// into Tag for OnPolygonClick. latLngInicial is the first start vertex, or null when the
        /// polygon has none.
        /// </summary>
        public PolygonMaps AdicionarPoligonoNoMapa(GoogleMap googleMap, List<LatLngMaps> poligono, string tipo)
        {
            long? id = null;

            var valor = poligono.Select((p) => p.valor).FirstOrDefault();
            if (!string.IsNullOrEmpty(valor))
            {
                // Convert.ToInt64 throws on non-numeric text; OnMapReady's catch reports the
                // error.
                id = Convert.ToInt64(valor);
            }

            var isSelecionado = Filtros.IDTalhaoFisico.Equals(id);

            PolygonOptions polygonOptions = new PolygonOptions();
            polygonOptions.Geodesic(true);
            polygonOptions.InvokeZIndex(1);
            polygonOptions.InvokeFillColor((int)(isSelecionado ? COR_CROQUI_DESTAQUE : COR_CROQUI));
            // The highlighted plot gets a border width of 3 instead of 1.5.
            polygonOptions.InvokeStrokeWidth(isSelecionado ? 3 : 1.5f);
            polygonOptions.InvokeStrokeColor((int)(isSelecionado ? COR_BORDA_DESTAQUE : COR_BORDA));
            polygonOptions.Clickable(id.HasValue);

            foreach (var latlng in poligono)
            {
                polygonOptions.Add(new LatLng(latlng.latitude, latlng.longitude));
            }

            Polygon polygon = googleMap.AddPolygon(polygonOptions);
            polygon.Tag = valor;

            return new PolygonMaps()
            {
                id = null,
                tipo = tipo,
                polygon = polygon,
                latLngInicial = poligono.Where(s => s.pontoInicio).Select(s => new LatLng(s.latitude, s.longitude)).FirstOrDefault()
            };
        }

        /// <summary>
        /// Reads the plot ID from the polygon's tag. Polygons without a tag are ignored, as are
        /// clicks on the plot already selected. Otherwise it loads that plot into the filter and
        /// reloads, which redraws the highlight and refocuses the camera on that plot's points.
        /// </summary>
        async void GoogleMap.IOnPolygonClickListener.OnPolygonClick(Polygon polygon)
        {
            string strIDTalhaofisico = null;

            if (polygon.Tag != null)
            {
                strIDTalhaofisico = polygon.Tag.ToString();
            }

            if (string.IsNullOrEmpty(strIDTalhaofisico))
            {
                return;
            }

            var TalhaoFisico = Convert.ToInt64(strIDTalhaofisico);

            if (Filtros.IDTalhaoFisico.Equals(TalhaoFisico))
            {
                return;
            }

            // The ID is set before the entity load finishes; the reload waits for both.
            Filtros.IDTalhaoFisico = TalhaoFisico;
            Filtros.TalhaoFisicoEntidade = await new TalhaoFisicoBO().GetAsync(TalhaoFisico);

            await PreencheTela();
        }

        /// <summary>
        /// Encodes the snapshot as PNG, where the quality value of 100 has no effect on lossless
        /// output. The bytes replace the static bitmapData the report uses.
        /// </summary>
        public void OnSnapshotReady(Bitmap snapshot)
        {
            using(var stream = new MemoryStream())
            {
                snapshot.Compress(Bitmap.CompressFormat.Png, 100, stream);

                bitmapData = stream.ToArray();
                handler?.Invoke(bitmapData);
            }
        }

        /// <summary>
        /// Takes a first snapshot once the map has finished loading.
        /// </summary>
        public void OnMapLoaded()
        {
            googleMapAux.Snapshot(this);
        }

        /// <summary>
        /// Takes a snapshot on each camera-move event, so bitmapData follows the latest view; every
        /// event encodes a new PNG.
        /// </summary>
        public void OnCameraMove()
        {
            googleMapAux.Snapshot(this);
        }
    }
}
