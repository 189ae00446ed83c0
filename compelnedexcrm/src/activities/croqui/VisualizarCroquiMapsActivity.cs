using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.OS;
using com.pelnedex.crm.arquitetura.repository.croqui;
using com.pelnedex.crm.domain.croquiponto;

namespace com.pelnedex.crm.activities.croqui
{
    /// <summary>
    /// Shows a sketch on the map: the points of "idCroqui" in the point table "tableCroquiPonto"
    /// (the sketch's sub-area points when that table has none), drawn as an area when
    /// "croquiArea" is "True" and as a route otherwise, with the camera fitted to them.
    /// </summary>
    [Activity(Label = "VisualizarCroquiMapsActivity", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class VisualizarCroquiMapsActivity : CRMActivity, IOnMapReadyCallback
    {
        private MapFragment mapFragment;
        private string idCroqui;
        private string tableCroqui;
        private string tableCroquiPonto;
        private bool croquiArea;

        public VisualizarCroquiMapsActivity() : base(Resource.String.visualizar_croqui_titulo, string.Empty, true, false) { }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (FechandoActivity()) return;

            SetContentView(Resource.Layout.visualizar_croqui_maps);

            idCroqui = Intent.GetStringExtra("idCroqui");
            tableCroqui = Intent.GetStringExtra("tableCroqui");
            tableCroquiPonto = Intent.GetStringExtra("tableCroquiPonto");
            croquiArea = "true".Equals(Intent.GetStringExtra("croquiArea"), StringComparison.OrdinalIgnoreCase);

            // A fragment kept under the tag "map" is reused so it is not added twice.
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
            List<CroquiPonto> pontos = CroquiRepository.Instance.findCroquiPonto(tableCroqui, tableCroquiPonto, idCroqui, null);
            if (pontos == null || pontos.Count == 0)
                pontos = CroquiRepository.Instance.findCroquiSubAreaPonto(idCroqui);

            // Points whose coordinates do not parse are left out of the drawing.
            var coordenadas = new List<LatLng>();
            foreach (var ponto in pontos ?? new List<CroquiPonto>())
            {
                if (double.TryParse(ponto.latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                    && double.TryParse(ponto.longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude))
                    coordenadas.Add(new LatLng(latitude, longitude));
            }
            if (coordenadas.Count == 0)
                return;

            if (croquiArea)
                googleMap.AddPolygon(new PolygonOptions().AddAll(coordenadas).InvokeStrokeColor(Color.Red).InvokeFillColor(Color.Argb(60, 255, 0, 0)));
            else
                googleMap.AddPolyline(new PolylineOptions().AddAll(coordenadas).InvokeColor(Color.Red));

            var limites = new LatLngBounds.Builder();
            coordenadas.ForEach(c => limites.Include(c));
            googleMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(limites.Build(), 10));
        }
    }
}
