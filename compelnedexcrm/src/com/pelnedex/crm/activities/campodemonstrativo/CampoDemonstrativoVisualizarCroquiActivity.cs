/*
 * Draws a demonstration field's stored outline points as polygons on a Google map and fits the
 * camera around them. OnCreate sets the layout, and InicializaMap attaches or reuses a map
 * fragment. When the map is ready, OnMapReady loads the points, ProcessaPontosCroqui splits them
 * into point lists and GerarCroqui draws one polygon per list into listPolygonMaps. The camera is
 * then moved to a padded UTM bounding box of every point. OnCameraChange recomputes circle radii
 * from the current zoom.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using CRM.DAO;
using com.pelnedex.crm;
using com.pelnedex.crm.activities;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.utils.maps;
using com.pelnedex.crm.utils;
using Android.Views;
using CRM.Regras.regras;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.activities.campodemonstrativo;
using Drarator.Commom;
using static com.pelnedex.crm.arquitetura.cm.geral.GeoUTMConverter;

namespace com.pelnedex.crm.com.pelnedex.crm.activities.campodemonstrativo
{
    [ActivityAttribute(Label = "CampoDemonstrativoVisualizarCroquiActivity", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden)]
    public class CampoDemonstrativoVisualizarCroquiActivity : CRMActivity, IOnMapReadyCallback, GoogleMap.IOnCameraChangeListener
    {

        private GoogleMap googleMapAux;
        private MapFragment mapFragment;
        /// <summary>
        /// Holds the last polygon returned by GerarCroqui, or null when there were no points.
        /// </summary>
        private PolygonMaps polygonMaps;
        /// <summary>
        /// Holds one inner list per polygon, in the order ProcessaPontosCroqui produced them.
        /// </summary>
        private List<List<LatLngMaps>> listPontosCroqui;
        private List<PolygonMaps> polygonsGrid = new List<PolygonMaps>();
        /// <summary>
        /// Holds the UTM zone of the first point; it is used to convert the padded box corners back
        /// to latitude and longitude.
        /// </summary>
        private int zone;
        private GeoUTMConverter geoUTMConverter;
        private long IDCampoDemonstrativo;
        private LatLngBounds.Builder polygonBounds = new LatLngBounds.Builder();
        /// <summary>
        /// Collects every polygon GerarCroqui draws. OnMapReady fits the camera only when this list
        /// is non-empty, and OnCameraChange resizes its circles.
        /// </summary>
        private List<PolygonMaps> listPolygonMaps = new List<PolygonMaps>();
        private List<Circle> listCircle = new List<Circle>();

        private IMenu menu;

        public CampoDemonstrativoVisualizarCroquiActivity() : base(2131559369, string.Empty, _habilitaMenu: false, _habilitaFotos: false)
        {
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Stops setup when FechandoActivity reports true, so no layout or map is created.
            if (FechandoActivity()) return;
            SetContentView(Resource.Layout.campodemonstrativo_visualizar_croqui_activity);
            // The extra arrives as a string; Convert.ToInt64 turns a missing (null) extra into 0.
            IDCampoDemonstrativo = Convert.ToInt64(Intent.GetStringExtra("IDCampoDemonstrativo"));
            InicializaMap();

        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity()) return false;
            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.CRM, menu);
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Returns null for null or empty input. Otherwise it builds LatLngMaps from the comma- or
        /// dot-decimal strings and groups them into lists.
        /// </summary>
        public static List<List<LatLngMaps>> ProcessaPontosCroqui(List<CRM.Entidades.entidades.CampoDemonstrativoPonto> list)
        {
            if (list is null || list.Count == 0) return null;
            List<LatLngMaps> listPontos = new List<LatLngMaps>();
            List<List<LatLngMaps>> ret = new List<List<LatLngMaps>>();

            // A split happens only with two or more start flags. With zero or one, every point
            // goes into a single list.
            if (list.Where(s => s.PontoInicio).Count() > 1)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    // A start flag closes the current list unless that list is still empty. Flags
                    // T,F,F,T,F therefore give two lists of 3 and 2 points.
                    if (list[i].PontoInicio && listPontos.Count > 0)
                    {
                        ret.Add(listPontos);
                        listPontos = new List<LatLngMaps>();
                    }
                    listPontos.Add(new LatLngMaps(
                        double.Parse(list[i].Latitude.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), double.Parse(list[i].Longitude.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), list[i].PontoInicio, "CAMPO DEMONSTRATIVO", null));
                }
                // Adds the final run, which has no later start flag to close it.
                if (listPontos.Count > 0) ret.Add(listPontos);

            }
            else
            {
                for (int i = 0; i < list.Count; i++)
                {
                    listPontos.Add(new LatLngMaps(
                        double.Parse(list[i].Latitude.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture
                        ), double.Parse(list[i].Longitude.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture), list[i].PontoInicio, "CAMPO DEMONSTRATIVO", null
                        ));
                }
                ret.Add(listPontos);
            }

            return ret;
        }
        public async void OnMapReady(GoogleMap googleMap)
        {
            googleMapAux = googleMap;
            // Loads points for the field held by CampoDemonstrativoController. They are sorted by
            // Ordem before splitting, because both the split and the polygon shape depend on
            // sequence.
            var list = await new CRM.Regras.regras.CampoDemonstrativoPontoBO().GetCroquPorCampoDemonstrativoAsync(CampoDemonstrativoController.CampoDemonstrativo.IDCampoDemonstrativo);
            listPontosCroqui = ProcessaPontosCroqui(list.OrderBy(s=>s.Ordem).ToList());

            // GerarCroqui returns null itself for a null or empty list, so drawing can run before
            // the guard below.
            polygonMaps = GerarCroqui(googleMap, listPontosCroqui, "CAMPODEMONSTRATIVO");

            if (listPontosCroqui == null || listPontosCroqui.Count == 0 || listPontosCroqui[0].Count == 0) return;

            // Standard UTM zone from longitude: -47.9 gives (132.1 / 6) = 22.02, floored to 22,
            // plus 1, which is zone 23.
            zone = (int)Math.Floor((listPontosCroqui[0][0].longitude + 180) / 6) + 1;

            // Posting to the fragment's view defers the camera move until the map view has been
            // laid out. NewLatLngBounds with padding needs a measured map.
            mapFragment.View.Post(() =>
            {
                double miny = Double.MaxValue;
                double minx = Double.MaxValue;
                double maxy = Double.MinValue;
                double maxx = Double.MinValue;
                // Without any drawn polygon the camera and zoom gestures stay as they were
                // initialised.
                if (listPolygonMaps?.Count > 0)
                {
                    geoUTMConverter = new GeoUTMConverter();
                    foreach (var item in listPontosCroqui)
                    {
                        foreach (var item2 in item.Select(s => new LatLng(s.latitude, s.longitude)))
                        {

                            // Each point is projected to UTM metres so the bounding box is
                            // measured in X/Y rather than degrees.
                            geoUTMConverter.ToUTM(item2.Latitude, item2.Longitude);
                            if (geoUTMConverter.X > maxx) maxx = geoUTMConverter.X;
                            if (geoUTMConverter.X < minx) minx = geoUTMConverter.X;
                            if (geoUTMConverter.Y > maxy) maxy = geoUTMConverter.Y;
                            if (geoUTMConverter.Y < miny) miny = geoUTMConverter.Y;
                        }
                    }
                    // A fresh converter is used for the back-conversion so no state from the last
                    // ToUTM call carries over.
                    geoUTMConverter = new GeoUTMConverter();

                    // Padding is 3% of the mean of width and height. For a 600 m by 400 m box,
                    // (600 + 400) / 2 * 3 / 100 = 15, so maxx grows by 15, minx by 15.12, maxy by
                    // 15 and miny by 19.05. A single point gives zero, replaced by 1.
                    double zoom = (maxx - minx + (maxy - miny)) / 2 * 3 / 100;
                    if (zoom <= 0) zoom = 1;
                    maxx += zoom;
                    minx -= zoom * 1.008;
                    maxy += zoom;
                    miny -= zoom * 1.27;

                    // Back-conversion uses the first point's hemisphere and zone.
                    var hemisferio = listPontosCroqui[0][0].latitude < 0 ? Hemisphere.Southern : Hemisphere.Northern;
                    // The corners are converted back using the first point's zone and hemisphere,
                    // so every point is treated as lying in that zone.
                    geoUTMConverter.ToLatLon(minx, miny, zone, hemisferio);

                    var bottomLeft = new LatLng(geoUTMConverter.Latitude, geoUTMConverter.Longitude);

                    geoUTMConverter.ToLatLon(maxx, maxy, zone, hemisferio);
                    var topRight = new LatLng(geoUTMConverter.Latitude, geoUTMConverter.Longitude);
                    polygonBounds = new LatLngBounds.Builder();
                    polygonBounds.Include(bottomLeft);
                    polygonBounds.Include(topRight);

                    // Builds the bounds from the two corners with a 10-pixel padding.
                    var cu = CameraUpdateFactory.NewLatLngBounds(polygonBounds.Build(), 10);
                    googleMap.MoveCamera(cu);

                    // Zoom was disabled in InicializaMap and is enabled only once the camera has
                    // been fitted.
                    googleMap.UiSettings.ZoomGesturesEnabled = true;
                }


            });
        }

        [Java.Interop.Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            return base.OnPrepareOptionsMenu(menu);
        }

        private void InicializaMap()
        {
            // Reuses a fragment already tagged "map", for example after the activity is recreated.
            // Otherwise it adds a new one with zoom gestures off.
            mapFragment = FragmentManager.FindFragmentByTag("map") as MapFragment;
            if (mapFragment == null)
            {
                GoogleMapOptions mapOptions = Maps.InicializaGoogleMapOptions();
                mapOptions.InvokeZoomGesturesEnabled(false);
                var fragTx = FragmentManager.BeginTransaction();
                mapFragment = MapFragment.NewInstance(mapOptions);
                fragTx.Add(Resource.Id.map, mapFragment, "map");
                fragTx.Commit();
            }
            // OnMapReady is called back on this activity once the map is available.
            mapFragment.GetMapAsync(this);
        }

        /// <summary>
        /// Draws each point list with Maps.AddPolygon2 and appends it to listPolygonMaps. Only the
        /// last polygon is returned, and null is returned for null or empty input.
        /// </summary>
        private PolygonMaps GerarCroqui(GoogleMap googleMap, List<List<LatLngMaps>> listLatLngMaps, string tipo)
        {
            if (listLatLngMaps == null || listLatLngMaps.Count == 0) return null;
            var popupInfoAdapter = new PopupInfoAdapter(LayoutInflater);
            PolygonMaps polygonMaps = new PolygonMaps();

            foreach (var listLatLngMap in listLatLngMaps)
            {
                Grid grid = new Grid(0, 0, listLatLngMap);

                polygonMaps = Maps.AddPolygon2(googleMap, listLatLngMap, null, popupInfoAdapter, tipo, true, true, null, null);

                listPolygonMaps.Add(polygonMaps);

            }
            return polygonMaps;
        }

        /// <summary>
        /// On each camera change, circles on drawn polygons, grid polygons and the last selected
        /// polygon get a radius recomputed from their centre latitude and the current zoom. Any
        /// exception is reported through EnviaInsights instead of propagating.
        /// </summary>
        public void OnCameraChange(CameraPosition position)
        {
            try
            {
                // Checks first that at least one polygon has circles. ForEach below still calls
                // listCircle on every polygon.
                if (listPolygonMaps?.Where(s => s.listCircle?.Count() > 0)?.Count() > 0)
                {
                    listPolygonMaps.ForEach(s => s.listCircle.ForEach(s2 => s2.Radius = PolyUtil.CalculateCircleRadiusMeterForMapCircle(3, s2.Center.Latitude, googleMapAux.CameraPosition.Zoom)));
                }
                if (polygonsGrid?.Where(s => s.circleCenter != null)?.Count() > 0)
                {
                    polygonsGrid.ForEach(s => s.circleCenter.Radius = PolyUtil.CalculateCircleRadiusMeterForMapCircle(3, s.circleCenter.Center.Latitude, googleMapAux.CameraPosition.Zoom));
                }
                if (Maps.ultimoPoligonoSelecionado != null)
                {
                    Maps.ultimoPoligonoSelecionado.Item1.ForEach(s => s.Radius = PolyUtil.CalculateCircleRadiusMeterForMapCircle(3, s.Center.Latitude, googleMapAux.CameraPosition.Zoom));
                }
            }
            catch (Exception ex)
            {
                ex.EnviaInsights();
            }
        }
    }
}
