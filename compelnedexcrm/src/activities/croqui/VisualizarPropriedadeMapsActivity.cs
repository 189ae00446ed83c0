using System;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;

namespace com.pelnedex.crm.activities.croqui
{
    /// <summary>
    /// A property's (or, with "OrigemLocal", a location's) point on the map: a marker on the
    /// "latitude"/"longitude" extras, with the camera on it.
    /// </summary>
    [Activity(Label = "VisualizarPropriedadeMapsActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class VisualizarPropriedadeMapsActivity : CRMActivity, IOnMapReadyCallback
    {
        private const float ZOOM = 15f;
        private MapFragment mapFragment;

        public VisualizarPropriedadeMapsActivity() : base(Resource.String.visualizar_croqui_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.visualizar_croqui_maps);
            if (Intent.GetBooleanExtra("OrigemLocal", false))
                SetTitle(Resource.String.visualizar_local_mapa_titulo);

            mapFragment = FragmentManager.FindFragmentByTag("map") as MapFragment;
            if (mapFragment == null)
            {
                mapFragment = MapFragment.NewInstance();
                var transacao = FragmentManager.BeginTransaction();
                transacao.Add(Resource.Id.map, mapFragment, "map");
                transacao.Commit();
            }
            mapFragment.GetMapAsync(this);
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            // The callers send the coordinates with a decimal point.
            if (!double.TryParse(Intent.GetStringExtra("latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                || !double.TryParse(Intent.GetStringExtra("longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
                return;

            var ponto = new LatLng(latitude, longitude);
            googleMap.AddMarker(new MarkerOptions().SetPosition(ponto));
            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(ponto, ZOOM));
        }
    }
}
