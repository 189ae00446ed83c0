/*
 * Shows a work's sketch for one named area on a Google Map and lets the user switch map type and
 * recenter. OnCreate reads the area name and a type from the intent, and InicializaMap finds or
 * adds the map fragment and asks for the map. OnMapReady then loads the points for the current
 * work and that area, draws them as polygons for type "AREA" or as polylines for any other type,
 * and frames the camera on a UTM bounding box with margins. The drawn shapes collected in
 * listPolygonMaps are read later by the recenter item and by OnCameraChange, which rescales circle
 * radii as the zoom changes.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using com.pelnedex.crm.adapters;
using com.pelnedex.crm.adapters._geral;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.obra;
using com.pelnedex.crm.arquitetura.repository.obra;
using com.pelnedex.crm.domain.obracroqui;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.maps;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
namespace com.pelnedex.crm.activities.obra
{
    /// <summary>
    /// Rotation, screen-size and keyboard changes are handled in place, so the activity is not
    /// recreated and the map and drawn shapes are kept.
    /// </summary>
    [Activity(ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, Label = "ObraCroquiVisualizarActivity")]
    public class ObraCroquiVisualizarActivity : CRMActivity, IOnMapReadyCallback, GoogleMap.IOnCameraChangeListener
    {
        #region [ATRIBUTOS]
        /// <summary>
        /// Null until OnMapReady runs, so handlers that use it depend on the map being ready.
        /// </summary>
        GoogleMap googleMapAux;
        MapFragment mapFragment;
        PolygonMaps polygonMaps;
        List<PolygonMaps> polygonsGrid = new List<PolygonMaps>();//Lista de Grid
        LatLngBounds.Builder polygonBounds = new LatLngBounds.Builder(); //Polignal Bounds
        /// <summary>
        /// Gets one entry per drawn polygon or polyline, added by GerarCroquiArea or
        /// GerarCroquiRota.
        /// </summary>
        List<PolygonMaps> listPolygonMaps = new List<PolygonMaps>(); //Listas de Poligonos adicionados no Mapa
        /// <summary>
        /// Each inner list holds the vertices of one shape.
        /// </summary>
        List<List<LatLngMaps>> listPontosCroqui;
        List<Circle> listCircle = new List<Circle>();
        /// <summary>
        /// UTM zone, taken from the first point's longitude and used to turn the padded UTM corners
        /// back into latitude and longitude.
        /// </summary>
        int zone;
        GeoUTMConverter geoUTMConverter;
        string nomeArea;
        string tipo;
        IMenu menu;
        #endregion

        public ObraCroquiVisualizarActivity() : base(Resource.String.ObraCroquiVisualizarActivity) { }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.ObraCroqui);
            // A null or unexpected "tipo" is not "AREA", so it draws polylines.
            nomeArea = Intent.GetStringExtra("nomeArea");
            tipo = Intent.GetStringExtra("tipo");

            InicializaMap();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            if (FechandoActivity())
                return false;
            this.menu = menu;
            MenuInflater.Inflate(Resource.Menu.atividade_menu_opcoes, menu);
            // The add and save items are hidden, which leaves recenter and the map-type submenu as
            // the visible actions.
            menu.FindItem(Resource.Id.action_adicionar).SetVisible(false);
            menu.FindItem(Resource.Id.action_save).SetVisible(false);
            menu.FindItem(Resource.Id.action_center_map).SetVisible(true);

            var groupMenuItems = menu.FindItem(Resource.Id.action_map_type);
            groupMenuItems.SetVisible(true);
            // Makes the map-type group exclusive, so only one type shows as checked.
            groupMenuItems.SubMenu.SetGroupCheckable(Resource.Id.group_map, true, true);
            return base.OnCreateOptionsMenu(menu);
        }

        #region [METODOS LOAD MAPS]

        public async void OnMapReady(GoogleMap googleMap)
        {
            googleMapAux = googleMap;
            // The listener is set before shapes are drawn, so later zoom changes resize their
            // circles.
            googleMap.SetOnCameraChangeListener(this);
            // Points are fetched for the work held in RegraObra.obra and the area name from the
            // intent.
            listPontosCroqui = RegraObraCroqui.ProcessaPontosCroqui(await ObraCroquiPontoRepository.Instance.GetObraCroquiPontosPorNomeArea(RegraObra.obra.idObra, nomeArea));

            if (tipo == "AREA")
            {
                polygonMaps = GerarCroquiArea(googleMap, listPontosCroqui, "CROQUIAREA");
            }
            else
            {
                polygonMaps = GerarCroquiRota(googleMap, listPontosCroqui,"ROTA");
            }
            // The draw methods already handle an empty outer list; this check also stops on an
            // empty first shape, because the zone below reads its first point.
            if (listPontosCroqui == null || listPontosCroqui.Count == 0 || listPontosCroqui[0] == null || listPontosCroqui[0].Count == 0)
            {
                return;
            }
            // Six-degree UTM zones counted from −180°, for example longitude −47.9 gives
            // floor(132.1 / 6) + 1 = 22 + 1 = 23.
            zone = (int)Math.Floor((listPontosCroqui[0][0].longitude + 180.0) / 6) + 1;
            // Framing is posted to the fragment's view so it runs after layout, because bounds
            // with padding need the map view to already have a size.
            mapFragment.View.Post(() => {
                double minNote = double.MaxValue;
                double minEast = double.MaxValue;
                double maxNote = double.MinValue;
                double maxEast = double.MinValue;
                // The camera is only framed when at least one shape was drawn.
                if (listPolygonMaps?.Count > 0)
                {
                    geoUTMConverter = new GeoUTMConverter();

                    foreach (var pontos in listPontosCroqui)
                    {
                        foreach (LatLng latLng in pontos.Select(s => new LatLng(s.latitude, s.longitude)))
                        {
                            // ToUTM sets X as easting and Y as northing, which widen the running
                            // min and max box.
                            geoUTMConverter.ToUTM(latLng.Latitude, latLng.Longitude);

                            if (geoUTMConverter.X > maxEast)
                            {
                                maxEast = geoUTMConverter.X;
                            }

                            if (geoUTMConverter.X < minEast)
                            {
                                minEast = geoUTMConverter.X;
                            }

                            if (geoUTMConverter.Y > maxNote)
                            {
                                maxNote = geoUTMConverter.Y;
                            }

                            if (geoUTMConverter.Y < minNote)
                            {
                                minNote = geoUTMConverter.Y;
                            }
                        }
                    }
                    // A fresh converter is used for the reverse conversion.
                    geoUTMConverter = new GeoUTMConverter();

                    // The margin is 3% of the mean of width and height. For example, 200 m by 100
                    // m gives a mean of 150 and a margin of 4.5. A single point gives 0, so the
                    // margin falls back to 1.
                    double margin = (((maxEast - minEast) + (maxNote - minNote))/2) * 3/100;
                    if (margin <= 0)
                    {
                        margin = 1;
                    }
                    maxEast += margin;
                    // The west and south sides get extra margin: with a margin of 4.5, east gains
                    // 4.5 and west loses 4.536, while north gains 4.5 and south loses 5.715.
                    minEast -= (margin*1.008);
                    maxNote += margin;
                    minNote -= (margin * 1.27);

                    // The hemisphere is always taken as south when the corners are converted back.
                    geoUTMConverter.ToLatLon(minEast, minNote, zone, GeoUTMConverter.Hemisphere.S);
                    var start = new LatLng(geoUTMConverter.Latitude, geoUTMConverter.Longitude);
                    geoUTMConverter.ToLatLon(maxEast, maxNote, zone, GeoUTMConverter.Hemisphere.S);
                    var end = new LatLng(geoUTMConverter.Latitude, geoUTMConverter.Longitude);

                    polygonBounds = new LatLngBounds.Builder();
                    polygonBounds.Include(start);
                    polygonBounds.Include(end);
                    // The box is fitted with 10 pixels of padding.
                    CameraUpdate cameraUpdateLatLngBounds = CameraUpdateFactory.NewLatLngBounds(polygonBounds.Build(), 10);

                    googleMap.MoveCamera(cameraUpdateLatLngBounds);
                    // Zoom gestures were turned off in the map options and are only turned on once
                    // the camera has been framed.
                    googleMap.UiSettings.ZoomGesturesEnabled = true;
                }
                return;
            });
        }

        /// <summary>
        /// Exported under this name so the menu can call it by name.
        /// </summary>
        [Export("OnTipoMapaGroupItemClick")]
        public void OnTipoMapaGroupItemClick(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_normal_map:
                    googleMapAux.MapType = GoogleMap.MapTypeNormal;
                    break;
                case Resource.Id.action_terrain_map:
                    googleMapAux.MapType = GoogleMap.MapTypeTerrain;
                    break;
                case Resource.Id.action_satelite_map:
                    googleMapAux.MapType = GoogleMap.MapTypeSatellite;
                    break;
                case Resource.Id.action_hybrid_map:
                    googleMapAux.MapType = GoogleMap.MapTypeHybrid;
                    break;
                default:
                    break;
            }
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // Before the map is ready this switch is on null, matches no case, and leaves no item
            // checked.
            switch (googleMapAux?.MapType)
            {
                case GoogleMap.MapTypeNormal:
                    menu.FindItem(Resource.Id.action_normal_map).SetChecked(true);
                    break;
                case GoogleMap.MapTypeTerrain:
                    menu.FindItem(Resource.Id.action_terrain_map).SetChecked(true);
                    break;
                case GoogleMap.MapTypeSatellite:
                    menu.FindItem(Resource.Id.action_satelite_map).SetChecked(true);
                    break;
                case GoogleMap.MapTypeHybrid:
                    menu.FindItem(Resource.Id.action_hybrid_map).SetChecked(true);
                    break;
            }
            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Recentres on the drawn shapes, passing the id of the last one drawn, which is what
            // polygonMaps holds.
            if (item.ItemId == Resource.Id.action_center_map && listPolygonMaps.Count > 0)
            {
                Maps.ExibirPontos(googleMapAux, listPolygonMaps, polygonMaps.id);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void InicializaMap()
        {
            // An existing fragment is reused by its "map" tag, so a second one is not added.
            mapFragment = FragmentManager.FindFragmentByTag("map") as MapFragment;
            if (mapFragment == null)
            {
                GoogleMapOptions mapOptions = Maps.InicializaGoogleMapOptions();
                // Zoom gestures stay off until OnMapReady has framed the sketch.
                mapOptions.InvokeZoomGesturesEnabled(false);
                var googleMap = FragmentManager.BeginTransaction();
                mapFragment = MapFragment.NewInstance(mapOptions);
                googleMap.Add(Resource.Id.map, mapFragment, "map");
                googleMap.Commit();
            }
            // The map is delivered to OnMapReady on this activity.
            mapFragment.GetMapAsync(this);
        }

        /// <summary>
        /// Each vertex list becomes a Grid and one polygon. The method returns the last polygon
        /// added, or null when there are no lists.
        /// </summary>
        private PolygonMaps GerarCroquiArea(GoogleMap googleMap, List<List<LatLngMaps>> listLatLngMaps, string tipo)
        {
            if (listLatLngMaps == null || listLatLngMaps.Count == 0)
            {
                return null;
            }

            var infoWindowAdapter = new PopupInfoAdapter(LayoutInflater);
            PolygonMaps polygonMaps = new PolygonMaps();
            foreach (var poligono in listLatLngMaps)
            {
                Grid grid = new Grid(0, 0,poligono);
                polygonMaps = Maps.AddPolygon(googleMap, grid, null, infoWindowAdapter, tipo, false, true);
                listPolygonMaps.Add(polygonMaps);
            }
            return polygonMaps;
        }

        /// <summary>
        /// Same as GerarCroquiArea but draws one polyline per vertex list.
        /// </summary>
        private PolygonMaps GerarCroquiRota(GoogleMap googleMap, List<List<LatLngMaps>> listLatLngMaps, string tipo)
        {
            if (listLatLngMaps == null || listLatLngMaps.Count == 0)
            {
                return null;
            }

            var infoWindowAdapter = new PopupInfoAdapter(LayoutInflater);
            PolygonMaps polygonMaps = new PolygonMaps();
            foreach (var poligono in listLatLngMaps)
            {
                polygonMaps = Maps.AddPolyline(googleMap, poligono, infoWindowAdapter, tipo);
                listPolygonMaps.Add(polygonMaps);
            }
            return polygonMaps;
        }

        /// <summary>
        /// Each circle's radius in meters is recomputed from its latitude and the current zoom. Any
        /// exception is passed to DCUtils.EnviaInsights so that it does not escape the camera
        /// callback.
        /// </summary>
        public void OnCameraChange(CameraPosition position)
        {
            try
            {
                if (listPolygonMaps?.Where(s => s.listCircle?.Count() > 0)?.Count() > 0)
                {
                    listPolygonMaps.ForEach(s => s.listCircle.ForEach(s2 => s2.Radius = PolyUtil.CalculateCircleRadiusMeterForMapCircle(3, s2.Center.Latitude, googleMapAux.CameraPosition.Zoom)));
                }

                if (polygonsGrid?.Where(s => s.circleCenter != null)?.Count() > 0)
                {
                    polygonsGrid.ForEach(s => s.circleCenter.Radius = PolyUtil.CalculateCircleRadiusMeterForMapCircle(3, s.circleCenter.Center.Latitude, googleMapAux.CameraPosition.Zoom));
                }

                // Also resizes the circles of the last selected polygon, which Maps holds
                // statically.
                if (Maps.ultimoPoligonoSelecionado != null)
                {
                    Maps.ultimoPoligonoSelecionado.Item1.ForEach(s => s.Radius = PolyUtil.CalculateCircleRadiusMeterForMapCircle(3, s.Center.Latitude, googleMapAux.CameraPosition.Zoom));
                }
            }
            catch (Exception ex)
            {
                DCUtils.EnviaInsights(ex, "OnCameraChange", null, null);
            }
        }
        #endregion
    }
}
