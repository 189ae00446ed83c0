/*
 * Shows NDVI images of a field plot as a ground overlay on a satellite Google map, with a
 * thumbnail strip for choosing an image and a bar chart of the chosen image's histogram. OnCreate
 * builds the layout and requests the map, then either opens the filters or runs PreencheTela,
 * which fills the header from Filtros and calls OnMapReady. OnMapReady draws the plot outline,
 * fits the camera to it, loads ListaImagensNDVI, builds the strip and selects the list's last
 * image. Selecting an image fades out the current overlay, highlights its thumbnail, adds the new
 * overlay over the outline's bounds, centres the strip on it and rebuilds the chart. The map,
 * those bounds and the current overlay are kept in fields so that later clicks can reuse them.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using CRM.Entidades.entidades;
using CRM.Regras.regras;
using Xamarin.Essentials;
using com.pelnedex.crm.activities.mapas;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.componentes;
using com.pelnedex.crm.utils.maps;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using Android.Text;

namespace com.pelnedex.crm.activities.mapas
{
    [Activity( Label = "ImagensNDVIActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize )]
    public class ImagensNDVIActivity : BaseActivity, IOnMapReadyCallback
    {
        /// <summary>
        /// Map kept from the ready callback so that PreencheTela and thumbnail clicks can reach it
        /// later; null until the map is ready.
        /// </summary>
        private GoogleMap googleMapAux;
        private MapFragment mapFragment;

        /// <summary>
        /// Bounds of every outline point, built in OnMapReady; each NDVI overlay is stretched over
        /// exactly this box.
        /// </summary>
        private LatLngBounds limites;
        /// <summary>
        /// The overlay now shown, or null; each selection fades it out and removes it before adding
        /// the next one.
        /// </summary>
        private GroundOverlay ImagemNDVINoMapa;

        public ImagensNDVIActivity() : base( "Imagens NDVI" )
        {
        }

        /// <summary>
        /// Runs from the map's ready callback and also from PreencheTela, which passes
        /// googleMapAux; if PreencheTela runs before the map is ready, that argument is null and
        /// the method returns at once, and the later callback does the work. Because the method is
        /// async void, its callers do not wait for the images to load.
        /// </summary>
        public async void OnMapReady( GoogleMap googleMap )
        {
            List<List<LatLngMaps>> listaDePoligonos;

            try
            {
                if( googleMap == null )
                {
                    return;
                }

                // Map settings are applied before the filter check, so the map is configured even
                // when no partner or property is chosen yet.
                googleMap.MapType = GoogleMap.MapTypeSatellite;
                googleMap.UiSettings.ZoomGesturesEnabled = true;
                googleMap.UiSettings.ZoomControlsEnabled = false;
                googleMap.UiSettings.CompassEnabled = false;
                googleMapAux = googleMap;

                // Without a partner and a property there is no plot to draw, so only the
                // configured empty map is left.
                if( Filtros.ParceiroEntidade == null || Filtros.PropriedadeEntidade == null )
                {
                    return;
                }

                if( Filtros.PropriedadeEntidade.CidadeEntidade == null )
                {
                    // Loads the city when it is missing and stores it on the filter entity, so
                    // later runs skip this query.
                    Filtros.PropriedadeEntidade.CidadeEntidade = await new CidadeBO().GetAsync( Filtros.PropriedadeEntidade.IDCidade );
                }

                List<PropriedadePonto> pontos = new List<PropriedadePonto>();
                if( Filtros.PropriedadeEntidade != null )
                {
                    // Outline points are fetched by the physical plot id from the filters.
                    pontos = await PropriedadePontoBO.GetListPorTalhaoFisicoAsync(Filtros.IDTalhaoFisico);
                }

                // Starts empty so the posted block below can iterate it even when no points or
                // polygons were produced.
                listaDePoligonos = new List<List<LatLngMaps>>();

                if( pontos.Count > 0 )
                {
                    listaDePoligonos = ProcessaPontosCroqui(pontos);

                    if(listaDePoligonos != null && listaDePoligonos.Count > 0)
                    {
                        GerarCroqui( googleMap, listaDePoligonos, "TALHAOFISICO" );
                    }
                }

                // Posting to the fragment's view runs the camera move after the view has been laid
                // out; a bounds camera update with padding needs the map's size to be known.
                mapFragment.View.Post( async () =>
                {

                    try
                    {
                        // Every point of every polygon goes into one bounds box. With no points,
                        // Build fails, the catch below shows the message, and neither images nor
                        // thumbnails are loaded.
                        LatLngBounds.Builder boundsBuilder = new LatLngBounds.Builder();
                        foreach( var poly in listaDePoligonos )
                        {
                            foreach( var loc in poly.Select( s => new LatLng( s.latitude, s.longitude ) ) )
                            {
                                boundsBuilder.Include( loc );
                            }
                        }

                        this.limites = boundsBuilder.Build();
                        // The 100 is padding in pixels between the outline and the map edges.
                        CameraUpdate center = CameraUpdateFactory.NewLatLngBounds( limites, 100 );
                        if( center != null ) googleMap.MoveCamera( center );



                        // Removes the current overlay before the list is replaced, so an overlay
                        // from an earlier filter does not stay on the map.
                        RemoveImagensDoMapa();
                        ListaImagensNDVI = await MapasBO.GetListaImagensNDVIAsync( Filtros );
                       
                        MontaSeletorDeImagens();
                        // Starts on the list's last element; an empty list makes Last throw, which
                        // the catch below turns into a message.
                        await SelecionarImagemNoMapa( ListaImagensNDVI.Last().IDMapaImagemNDVI );

                    }
                    catch( Exception ex )
                    {
                        DroidUtils.MostraMensagem( ex.Message );
                    }

                });



            }
            catch( Exception ex )
            {
                DroidUtils.MostraMensagem( ex.Message );
            }
        }

        /// <summary>
        /// Reuses a map fragment already registered under the tag "map", for example one that
        /// survived a restart, and creates and adds one only when none is found. In both cases
        /// GetMapAsync registers this activity for OnMapReady.
        /// </summary>
        private void InicializaMap()
        {
            try
            {
                mapFragment = FragmentManager.FindFragmentByTag( "map" ) as MapFragment;
                if( mapFragment == null )
                {
                    var mapOptions = Maps.InicializaGoogleMapOptions();
                    // Zoom gestures are off in the initial options, but OnMapReady turns them back
                    // on once the map is ready.
                    mapOptions.InvokeZoomGesturesEnabled( false );
                    mapFragment = MapFragment.NewInstance( mapOptions );

                    var fragTransaction = FragmentManager.BeginTransaction();
                    fragTransaction.Add( Resource.Id.map, mapFragment, "map" );
                    fragTransaction.Commit();
                }

                mapFragment.GetMapAsync( this );
            }
            catch( Exception ex )
            {
                DroidUtils.MostraMensagem( ex.Message );
            }
        }


        /// <summary>
        /// InicializaMap runs before PreencheTela so the map request is already pending when the
        /// header is filled.
        /// </summary>
        protected override async void OnCreate( Bundle savedInstanceState )
        {
            base.OnCreate( savedInstanceState );

            SetContentView( Resource.Layout.imagensndvi_layout );

            // The chart button and its text label share one handler, so a tap on either toggles
            // the chart.
            FindViewById<ImageButton>( Resource.Id.ibGraficoNDVI ).Click += MostrarGrafico;
            FindViewById<ImageButton>( Resource.Id.ibGraficoNDVITexto ).Click += MostrarGrafico;

            InicializaMap();
            // Without a field there is nothing to show: the filters open first.
            if( Filtros.TalhaoFisicoEntidade == null )
                this.AbrirFiltros( this.Class.SimpleName );
            else
                await PreencheTela();
        }

        /// <summary>
        /// Toggles between Visible and Invisible rather than Gone, so the chart keeps its layout
        /// space while hidden.
        /// </summary>
        private void MostrarGrafico( object sender, EventArgs e )
        {
            RelativeLayout llGraficoNDVI = FindViewById<RelativeLayout>( Resource.Id.llGraficoNDVI );
            if( llGraficoNDVI.Visibility == ViewStates.Visible )
                llGraficoNDVI.Visibility = ViewStates.Invisible;

            else
                llGraficoNDVI.Visibility = ViewStates.Visible;
        }


        /// <summary>
        /// Shows the filter item on a menu prepared by the base class, and keeps the base result.
        /// </summary>
        public override bool OnCreateOptionsMenu( IMenu menu )
        {
            var retorno = base.OnCreateOptionsMenu( menu );

            var item = menu.FindItem( Resource.Id.menu_filtros );
            item.SetVisible( true );

            return retorno;
        }


        /// <summary>
        /// Opens the filters for the filter item, then still passes every item to the base handler.
        /// </summary>
        public override bool OnOptionsItemSelected( IMenuItem item )
        {
            var itemSelecionado = item.ItemId;

            if( itemSelecionado == Resource.Id.menu_filtros )
            {
                this.AbrirFiltros( this.Class.SimpleName );
            }

            return base.OnOptionsItemSelected( item );
        }

        /// <summary>
        /// Fills the header from the current filters, then starts the map work. A null partner,
        /// plot, property or crop season throws inside the try and appears as a message. Because
        /// OnMapReady is not awaited, the progress dialog closes before the images finish loading.
        /// </summary>
        protected override async Task PreencheTela()
        {
            var progress = new TransparentProgressDialog( this, Resource.Drawable.ic_transparent_loading );

            progress.Show();

            try
            {

                this.Title = Filtros.ParceiroEntidade.nome.ToUpperInvariant();
                FindViewById<TextView>( Resource.Id.tvTalhao ).Text = Filtros.TalhaoFisicoEntidade.Nome.ToUpperInvariant();
                // The area text comes from ContratoMonitoramentoTalhaoFisico.Area, while the unit
                // comes from the plot in the filters.
                FindViewById<TextView>( Resource.Id.tvAreaTalhao ).Text = string.Format( "{0} {1}", ContratoMonitoramentoTalhaoFisico.Area, Filtros.TalhaoFisicoEntidade.siglaUnidadeDeMedida ).ToLowerInvariant();
                FindViewById<TextView>( Resource.Id.tvFazenda ).Text = Filtros.PropriedadeEntidade.descricao.ToUpperInvariant();
                FindViewById<TextView>( Resource.Id.tvAreaFazenda ).Text = Filtros.PropriedadeEntidade.AreaFormatada.ToLowerInvariant();
                FindViewById<TextView>( Resource.Id.tvSafra ).Text = Filtros.SafraEntidade.Descricao.ToUpperInvariant();

                FindViewById<TableLayout>( Resource.Id.tableDados ).Visibility = ViewStates.Visible;
                OnMapReady(googleMapAux);

            }
            catch( Exception ex )
            {
                DroidUtils.MostraMensagem( ex.Message );
            }
            finally
            {
                progress.Dismiss();
            }
        }


        /// <summary>
        /// Rebuilds the thumbnail strip from ListaImagensNDVI. Each item is a vertical box holding
        /// a thumbnail and a date caption, with its image id in its Tag. Empty boxes half a screen
        /// wide go before and after the items, so SelecionarImagemNoMapa can scroll even the first
        /// or last thumbnail to the centre.
        /// </summary>
        private void MontaSeletorDeImagens()
        {
            try
            {

                LinearLayout llImagensNDVI = FindViewById<LinearLayout>( Resource.Id.llImagensNDVI );
                llImagensNDVI.RemoveAllViews();

                LinearLayout cabecalho = new LinearLayout( this );
                cabecalho.LayoutParameters = new ViewGroup.LayoutParams( Resources.DisplayMetrics.WidthPixels / 2, ViewGroup.LayoutParams.WrapContent );
                llImagensNDVI.AddView( cabecalho );

                foreach( var imagem in ListaImagensNDVI )
                {
                    try
                    {

                        LinearLayout itemNDVI = new LinearLayout( this );
                        itemNDVI.LayoutParameters = new ViewGroup.LayoutParams( ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent );
                        itemNDVI.Orientation = Orientation.Vertical;
                        // The id in Tag is what ItemNDVI_Click reads back and what
                        // SelecionarImagemNoMapa searches for with FindViewWithTag.
                        itemNDVI.Tag = imagem.IDMapaImagemNDVI;
                        itemNDVI.SetPadding( 0, 0, 4, 0 );
                        itemNDVI.Click += ItemNDVI_Click;

                        ImageView imgNDVI = new ImageView( this );
                        imgNDVI.LayoutParameters = new ViewGroup.LayoutParams( Convert_dp2px( 100 ), Convert_dp2px( 100 ) );
                        imgNDVI.ContentDescription = "miniatura";
                        imgNDVI.SetBackgroundColor( Color.ParseColor( "#576574" ) );

                        using( var options = new BitmapFactory.Options() )
                        {
                            // Subsampling decodes a smaller bitmap, since the thumbnail is only
                            // 100 dp square.
                            options.InSampleSize = 5;
                            options.InTargetDensity = ( int )DeviceDisplay.MainDisplayInfo.Density;

                            // The bitmap is disposed right after being set on the view; only the
                            // managed wrapper is released by this.
                            using( var bmp = BitmapFactory.DecodeByteArray( imagem.Imagem, 0, imagem.Imagem.Length, options ) )
                            {
                                imgNDVI.SetImageBitmap( bmp );
                            }

                        }
                        itemNDVI.AddView( imgNDVI );

                        TextView tvText = new TextView( this );
                        tvText.LayoutParameters = new ViewGroup.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent );
                        tvText.SetBackgroundColor( Color.ParseColor( "#8395a7" ) );
                        tvText.SetTextColor( Color.ParseColor( "#333333" ) );
                        tvText.SetPadding( Convert_dp2px( 2 ), Convert_dp2px( 2 ), Convert_dp2px( 2 ), Convert_dp2px( 2 ) );
                        tvText.TextAlignment = Android.Views.TextAlignment.Center;
                        tvText.Gravity = GravityFlags.CenterHorizontal;
                        tvText.SetTextSize( Android.Util.ComplexUnitType.Sp, 10 );
                        tvText.Text = imagem.DataHoraImagem.ToShortDateString();
                        // This tag marks the caption so that selection can reset and highlight
                        // caption colours without keeping references to the views.
                        tvText.Tag = "IMAGEMNDVI_TEXTO";
                        itemNDVI.AddView( tvText );

                        // An item that fails, for example on image bytes that cannot be decoded,
                        // is skipped and the remaining items are still added.
                        llImagensNDVI.AddView( itemNDVI );
                    }
                    catch( Exception )
                    {


                    }
                }

                LinearLayout rodape = new LinearLayout( this );
                rodape.LayoutParameters = new ViewGroup.LayoutParams( Resources.DisplayMetrics.WidthPixels / 2, ViewGroup.LayoutParams.WrapContent );
                llImagensNDVI.AddView( rodape );
            }
            catch( Exception ex )
            {
                DroidUtils.MostraMensagem( ex.Message );
            }
        }

        /// <summary>
        /// Reads the image id back from the tapped box's Tag and passes the box itself, so the
        /// selection skips the tag lookup.
        /// </summary>
        private async void ItemNDVI_Click( object sender, EventArgs e )
        {
            try
            {
                LinearLayout itemNDVI = (LinearLayout)sender;
                Int64 IDMapaImagemNDVI = Convert.ToInt64(itemNDVI.Tag);
                await SelecionarImagemNoMapa( IDMapaImagemNDVI, itemNDVI );
            }
            catch( Exception ex )
            {
                DroidUtils.MostraMensagem( ex.Message );
            }

        }

        /// <summary>
        /// Puts the image with this id on the map and updates the strip and chart to match. When no
        /// box is passed, it is found by its tag in the strip; if no box or no image with that id
        /// exists, nothing changes, including the overlay already shown.
        /// </summary>
        private async Task SelecionarImagemNoMapa( long IDMapaImagemNDVI, LinearLayout itemNDVI = null )
        {
            try
            {
                if( itemNDVI == null )
                {
                    itemNDVI = (LinearLayout)FindViewById<LinearLayout>( Resource.Id.llImagensNDVI )
                        .FindViewWithTag( IDMapaImagemNDVI );
                }

                if( itemNDVI == null ) return;

                var imagem = ( from i in ListaImagensNDVI
                               where i.IDMapaImagemNDVI.Equals( IDMapaImagemNDVI )
                               select i ).FirstOrDefault();

                if( imagem == null ) return;

                // The current overlay fades out before the new one is added. The old GroundOverlay
                // is then removed from the map, so selections do not leave hidden overlays behind.
                await FadeOut( ImagemNDVINoMapa );
                RemoveImagensDoMapa();
                ImagemNDVINoMapa = null;
                // The parent is the strip, so every sibling box, including the header and footer
                // spacers, is visited in the loop below.
                LinearLayout llImagensNDVI = (LinearLayout)itemNDVI.Parent;

                if( llImagensNDVI == null ) return;
                for( int i = 0; i < llImagensNDVI.ChildCount; i++ )
                {
                    // Spacers have no tagged caption, so FindViewWithTag returns null for them and
                    // they are skipped.
                    var iv = (TextView)((LinearLayout)llImagensNDVI.GetChildAt( i )).FindViewWithTag( "IMAGEMNDVI_TEXTO" );
                    if( iv != null ) iv.SetBackgroundColor( Color.ParseColor( "#8395a7" ) );
                }

                var tv = (TextView)itemNDVI.FindViewWithTag( "IMAGEMNDVI_TEXTO" );
                tv.SetBackgroundColor( Color.ParseColor( "#ff9f43" ) );

                // Full-size decode, unlike the subsampled thumbnails, because this bitmap becomes
                // the map overlay.
                using( var bitmap = BitmapFactory.DecodeByteArray( imagem.Imagem, 0, imagem.Imagem.Length, null ) )
                {
                    ImagemNDVINoMapa = AdicionarImagemNoMapa( googleMapAux, bitmap, limites );
                }

                // AdicionarImagemNoMapa creates the overlay hidden, so it stays invisible until
                // FadeIn runs.
                await FadeIn( ImagemNDVINoMapa );

                HorizontalScrollView horizontalScrollView = FindViewById<HorizontalScrollView>( Resource.Id.llHScrollNDVI );
                // Centres the item in the screen: for example Left 900, Width 104 and a 1080-pixel
                // screen give 900 + 52 − 540 = 412.
                int scrollTo = itemNDVI.Left + ( itemNDVI.Width / 2 ) - ( Resources.DisplayMetrics.WidthPixels / 2 );
                horizontalScrollView.SmoothScrollTo( scrollTo, 0 );

                MontaGrafico( IDMapaImagemNDVI );
            }
            catch( Exception ex )
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets transparency from fully transparent down to opaque in steps. With the defaults, i
        /// takes 100, 96, … 0, so there are 26 steps with at least 5 ms between them. A null
        /// overlay does nothing.
        /// </summary>
        static async Task FadeIn( GroundOverlay GroundOverlay, int Step = 4, int Delay = 5 )
        {
            if( GroundOverlay == null ) return;
            GroundOverlay.Visible = true;

            GroundOverlay.Transparency = 1;

            for( int i = 100; i >= 0; i -= Step )
            {
                GroundOverlay.Transparency = i / 100f;

                await Task.Delay( Delay );
            }

            // Sets full opacity even when Step does not divide 100; with Step 3 the loop would
            // stop at 0.01.
            GroundOverlay.Transparency = 0f;
        }

        /// <summary>
        /// The reverse of FadeIn: transparency rises in Step increments from 0, is forced to 1
        /// after the loop, and only then is the overlay hidden.
        /// </summary>
        static async Task FadeOut( GroundOverlay GroundOverlay, int Step = 4, int Delay = 5 )
        {
            if( GroundOverlay == null ) return;
            for( int i = 0; i <= 100; i += Step )
            {
                GroundOverlay.Transparency = i / 100f;

                await Task.Delay( Delay );
            }
            GroundOverlay.Transparency = 1;

            GroundOverlay.Visible = false;
        }

        /// <summary>
        /// Removes the overlay from the map; the field itself keeps its value until the caller
        /// clears it.
        /// </summary>
        private void RemoveImagensDoMapa()
        {
            if( ImagemNDVINoMapa != null ) ImagemNDVINoMapa.Remove();
        }

        /// <summary>
        /// Builds a hidden, non-clickable overlay on z-index 1, stretched over the given bounds. If
        /// anything fails, the message is shown and null is returned, which FadeIn and
        /// RemoveImagensDoMapa treat as no overlay.
        /// </summary>
        public GroundOverlay AdicionarImagemNoMapa( GoogleMap googleMap, Bitmap bitmap, LatLngBounds limites )
        {
            try
            {
                GroundOverlayOptions groundOverlayOptions = new GroundOverlayOptions();
                groundOverlayOptions.InvokeZIndex( 1 );
                groundOverlayOptions.Visible( false );
                groundOverlayOptions.Clickable( false );

                if( bitmap != null )
                {
                    // The descriptor is disposed after it is handed to the options; the overlay is
                    // created later from those options.
                    using( var bitmapDesc = BitmapDescriptorFactory.FromBitmap( bitmap ) )
                    {
                        groundOverlayOptions.InvokeImage( bitmapDesc );
                    }
                }

                groundOverlayOptions.PositionFromBounds( limites );

                return googleMap.AddGroundOverlay( groundOverlayOptions );
            }
            catch( Exception ex )
            {
                DroidUtils.MostraMensagem( ex.Message );
                return null;
            }
        }

        /// <summary>
        /// Redraws the histogram bars for one image. Histograma is JSON mapping NDVI thresholds
        /// ("0.10" … "1.00") to fractions of the area, and each bar's height is its fraction scaled
        /// against the largest one. A missing key or a null image throws, and the catch shows the
        /// message with the bars left cleared.
        /// </summary>
        private void MontaGrafico( long IDMapaImagemNDVI )
        {
            try
            {

                HorizontalScrollView llY = FindViewById<HorizontalScrollView>( Resource.Id.llGraficoNDVIY );
                LinearLayout llBarras = FindViewById<LinearLayout>( Resource.Id.llGraficoNDVIBarras );
                llBarras.RemoveAllViews();

                var imagem = ( from i in ListaImagensNDVI
                               where i.IDMapaImagemNDVI.Equals( IDMapaImagemNDVI )
                               select i ).FirstOrDefault();
                var d = JsonConvert.DeserializeObject<Dictionary<string, double>>( imagem.Histograma );


                // Each tuple holds a threshold, the fraction read from the histogram and a bar
                // colour; bins under 0.01 (1%) are dropped, so only classes with a visible share
                // get a bar.
                var valores = ( new List<Tuple<double, double, string>> {
                        new Tuple<double, double, string>(0.1, d["0.10"], "#583516"),
                        new Tuple<double, double, string>(0.15, d["0.15"], "#FF0000"),
                        new Tuple<double, double, string>(0.2, d["0.20"], "#FF2A00"),
                        new Tuple<double, double, string>(0.25, d["0.25"], "#FF5400"),
                        new Tuple<double, double, string>(0.3, d["0.30"], "#FF7F00"),
                        new Tuple<double, double, string>(0.35, d["0.35"], "#FFA900"),
                        new Tuple<double, double, string>(0.4, d["0.40"], "#FFD400"),
                        new Tuple<double, double, string>(0.45, d["0.45"], "#00FF00"),
                        new Tuple<double, double, string>(0.5, d["0.50"], "#00EB00"),
                        new Tuple<double, double, string>(0.55, d["0.55"], "#00D700"),
                        new Tuple<double, double, string>(0.6, d["0.60"], "#00C400"),
                        new Tuple<double, double, string>(0.65, d["0.65"], "#00B000"),
                        new Tuple<double, double, string>(0.7, d["0.70"], "#009D00"),
                        new Tuple<double, double, string>(0.75, d["0.75"], "#008900"),
                        new Tuple<double, double, string>(0.8, d["0.80"], "#007600"),
                        new Tuple<double, double, string>(0.85, d["0.85"], "#006200"),
                        new Tuple<double, double, string>(0.9, d["0.90"], "#004F00"),
                        new Tuple<double, double, string>(1, d["1.00"], "#002A00") }
                    ).Where( i => i.Item2 >= 0.01 ).ToList();

                // Rounds the largest fraction up to the next tenth to set the chart scale: 0.34
                // gives ceil(3.4) / 10 = 0.4. If every bin is dropped, Max throws and the chart
                // stays empty.
                var max = Math.Ceiling( valores.Max( i => i.Item2 ) * 10 ) / 10;

                foreach( var p in valores )
                {
                    // Each bar column is 60 dp wide and 330 dp tall: the bar area plus the 35 dp
                    // label box at the bottom.
                    LinearLayout.LayoutParams trLayoutParams = new LinearLayout.LayoutParams( Convert_dp2px( 60 ), Convert_dp2px( 330 ) );
                    trLayoutParams.SetMargins( Convert_dp2px( 1 ), Convert_dp2px( 1 ), Convert_dp2px( 1 ), Convert_dp2px( 1 ) );

                    RelativeLayout rlContainerGraficoBarra = new RelativeLayout( this );
                    string textoValor = String.Format( "{0:N2}", p.Item1 );

                    RelativeLayout.LayoutParams ContainerValorIndiceLayoutParams = new RelativeLayout.LayoutParams( ViewGroup.LayoutParams.MatchParent, Convert_dp2px( 35 ) );
                    ContainerValorIndiceLayoutParams.AddRule( LayoutRules.AlignParentBottom );

                    LinearLayout llIndice = new LinearLayout( this );
                    // The label box's id comes from GetID, which maps the formatted threshold text
                    // to a resource id.
                    llIndice.Id = GetID( textoValor );
                    llIndice.Orientation = Orientation.Vertical;
                    llIndice.SetBackgroundColor( Color.ParseColor( "#E0E0E0" ) );
                    llIndice.SetPadding( Convert_dp2px( 3 ), Convert_dp2px( 3 ), Convert_dp2px( 3 ), Convert_dp2px( 3 ) );

                    TextView tvIndice = new TextView( this );
                    tvIndice.LayoutParameters = new ViewGroup.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent );
                    tvIndice.SetTextColor( Color.ParseColor( "#333333" ) );
                    tvIndice.SetTextSize( Android.Util.ComplexUnitType.Sp, 9 );
                    tvIndice.Gravity = GravityFlags.CenterHorizontal;
                    tvIndice.Text = textoValor;

                    llIndice.AddView( tvIndice );

                    // The fraction is shown as a percentage, so 0.2 becomes "20.00%" under a bar.
                    String porcentagemEspecificaBarra = String.Format( "{0:N2}%", ( p.Item2 * 100 ) );

                    TextView tvValor = new TextView( this );
                    tvValor.LayoutParameters = new ViewGroup.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent );
                    tvValor.SetTextColor( Color.ParseColor( "#333333" ) );
                    tvValor.SetTextSize( Android.Util.ComplexUnitType.Sp, 10 );
                    tvValor.SetTypeface(null, TypefaceStyle.Bold );
                    tvValor.Gravity = GravityFlags.CenterHorizontal;
                    tvValor.Text = porcentagemEspecificaBarra;

                    llIndice.AddView( tvValor );

                    // Scales against 280 dp: with max 0.4, a fraction of 0.2 gives half of 280 dp,
                    // and the largest bar stays at or below full height because max is never
                    // smaller than it.
                    int height = ( int )( Convert_dp2px( 280 ) * p.Item2 / max );
                    RelativeLayout.LayoutParams layoutParamsBarra = new RelativeLayout.LayoutParams( ViewGroup.LayoutParams.MatchParent, height );
                    layoutParamsBarra.AddRule( LayoutRules.AlignParentBottom );
                    // The bottom margin lifts the bar above the 35 dp label box so the two do not
                    // overlap.
                    layoutParamsBarra.SetMargins( 0, 0, 0, Convert_dp2px( 35 ) );

                    LinearLayout llBarraGrafico = new LinearLayout( this );
                    llBarraGrafico.SetBackgroundColor( Color.ParseColor( p.Item3 ) );

                    rlContainerGraficoBarra.AddView( llIndice, ContainerValorIndiceLayoutParams );
                    rlContainerGraficoBarra.AddView( llBarraGrafico, layoutParamsBarra );

                    llBarras.AddView( rlContainerGraficoBarra, trLayoutParams );
                }

                // Makes the bar row at least as wide as the scroll view that holds the chart; the
                // width is 0 if that view has not been laid out yet.
                llBarras.SetMinimumWidth( llY.Width );

            }
            catch( Exception ex )
            {
                DroidUtils.MostraMensagem( ex.Message );
            }
        }

        /// <summary>
        /// Maps each of the 18 threshold labels to its own resource id; any other text gives -1,
        /// which is View.NO_ID.
        /// </summary>
        private int GetID( string indice )
        {
            switch( indice )
            {
                case "0.10": return Resource.Id.tvNDVIIndice0000;
                case "0.15": return Resource.Id.tvNDVIIndice0001;
                case "0.20": return Resource.Id.tvNDVIIndice0002;
                case "0.25": return Resource.Id.tvNDVIIndice0003;
                case "0.30": return Resource.Id.tvNDVIIndice0004;
                case "0.35": return Resource.Id.tvNDVIIndice0005;
                case "0.40": return Resource.Id.tvNDVIIndice0006;
                case "0.45": return Resource.Id.tvNDVIIndice0007;
                case "0.50": return Resource.Id.tvNDVIIndice0008;
                case "0.55": return Resource.Id.tvNDVIIndice0009;
                case "0.60": return Resource.Id.tvNDVIIndice0010;
                case "0.65": return Resource.Id.tvNDVIIndice0011;
                case "0.70": return Resource.Id.tvNDVIIndice0012;
                case "0.75": return Resource.Id.tvNDVIIndice0013;
                case "0.80": return Resource.Id.tvNDVIIndice0014;
                case "0.85": return Resource.Id.tvNDVIIndice0015;
                case "0.90": return Resource.Id.tvNDVIIndice0016;
                case "1.00": return Resource.Id.tvNDVIIndice0017;
            }
            return -1;
        }
    }
}
