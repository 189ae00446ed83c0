using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

namespace com.pelnedex.crm.utils.maps
{
    /// <summary>
    /// What the app's map screens share: the options their map fragments start with, the distance
    /// between two points, and the polygon last picked on a sketch (its corner circles first).
    /// </summary>
    public static class Maps
    {
        public static Tuple<List<Circle>, Polygon> ultimoPoligonoSelecionado;

        /// <summary>Satellite view with the zoom and compass controls.</summary>
        public static GoogleMapOptions InicializaGoogleMapOptions()
        {
            return new GoogleMapOptions()
                .InvokeMapType(GoogleMap.MapTypeHybrid)
                .InvokeZoomControlsEnabled(true)
                .InvokeCompassEnabled(true);
        }

        /// <summary>Distance in metres between two points.</summary>
        public static double calculaDistanciaMetrosDoisPontos(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            return SphericalUtil.ComputeDistanceBetween(new LatLngMaps(latitude1, longitude1), new LatLngMaps(latitude2, longitude2));
        }

        private const int COR_PREENCHIMENTO = 0x5500AA00;
        private const int COR_BORDA = unchecked((int)0xFF006600);
        private const int COR_VERTICE = unchecked((int)0xFFFFFFFF);
        private const int PIXELS_VERTICE = 3;

        /// <summary>The grid cell drawn as a polygon (see AddPolygon2).</summary>
        public static PolygonMaps AddPolygon(GoogleMap googleMap, Grid grid, string titulo, GoogleMap.IInfoWindowAdapter infoWindowAdapter, string tipo, bool clicavel, bool exibirVertices)
        {
            var poligono = AddPolygon2(googleMap, grid.Pontos, titulo, infoWindowAdapter, tipo, clicavel, exibirVertices, null, null);
            if (grid.Centro != null)
                poligono.circleCenter = googleMap.AddCircle(new CircleOptions()
                    .InvokeCenter(grid.Centro)
                    .InvokeRadius(PolyUtil.CalculateCircleRadiusMeterForMapCircle(PIXELS_VERTICE, grid.Centro.Latitude, googleMap.CameraPosition.Zoom))
                    .InvokeFillColor(COR_VERTICE));
            return poligono;
        }

        /// <summary>
        /// Draws the points as a polygon of the kind given (the fill and border colours given, or the
        /// app's), clickable when asked, with a circle on each corner when exibirVertices. The
        /// polygon's tag holds its first point's value (the record it stands for).
        /// </summary>
        public static PolygonMaps AddPolygon2(GoogleMap googleMap, List<LatLngMaps> pontos, string titulo, GoogleMap.IInfoWindowAdapter infoWindowAdapter, string tipo, bool clicavel, bool exibirVertices, int? corPreenchimento, int? corBorda)
        {
            if (infoWindowAdapter != null)
                googleMap.SetInfoWindowAdapter(infoWindowAdapter);
            var opcoes = new PolygonOptions()
                .InvokeFillColor(corPreenchimento ?? COR_PREENCHIMENTO)
                .InvokeStrokeColor(corBorda ?? COR_BORDA)
                .InvokeStrokeWidth(2)
                .InvokeGeodesic(true)
                .InvokeClickable(clicavel);
            foreach (var ponto in pontos)
                opcoes.Add(new LatLng(ponto.latitude, ponto.longitude));
            var polygon = googleMap.AddPolygon(opcoes);
            var valor = pontos.Select(p => p.Valor).FirstOrDefault(v => !string.IsNullOrEmpty(v));
            polygon.Tag = valor;

            var resultado = new PolygonMaps
            {
                id = long.TryParse(valor, out long id) ? id : (long?)null,
                tipo = tipo,
                polygon = polygon,
                latLngInicial = pontos.Where(p => p.PontoInicio).Select(p => new LatLng(p.latitude, p.longitude)).FirstOrDefault()
            };
            if (exibirVertices)
                foreach (var ponto in pontos)
                    resultado.listCircle.Add(googleMap.AddCircle(new CircleOptions()
                        .InvokeCenter(new LatLng(ponto.latitude, ponto.longitude))
                        .InvokeRadius(PolyUtil.CalculateCircleRadiusMeterForMapCircle(PIXELS_VERTICE, ponto.latitude, googleMap.CameraPosition.Zoom))
                        .InvokeFillColor(COR_VERTICE)));
            return resultado;
        }

        /// <summary>Draws the points as a route line of the kind given.</summary>
        public static PolygonMaps AddPolyline(GoogleMap googleMap, List<LatLngMaps> pontos, GoogleMap.IInfoWindowAdapter infoWindowAdapter, string tipo)
        {
            if (infoWindowAdapter != null)
                googleMap.SetInfoWindowAdapter(infoWindowAdapter);
            var opcoes = new PolylineOptions().InvokeColor(COR_BORDA).InvokeWidth(4);
            foreach (var ponto in pontos)
                opcoes.Add(new LatLng(ponto.latitude, ponto.longitude));
            var valor = pontos.Select(p => p.Valor).FirstOrDefault(v => !string.IsNullOrEmpty(v));
            return new PolygonMaps
            {
                id = long.TryParse(valor, out long id) ? id : (long?)null,
                tipo = tipo,
                polyline = googleMap.AddPolyline(opcoes),
                latLngInicial = pontos.Where(p => p.PontoInicio).Select(p => new LatLng(p.latitude, p.longitude)).FirstOrDefault()
            };
        }

        /// <summary>
        /// Moves the map to show the shapes: the one with the id given when there is one, all of
        /// them otherwise.
        /// </summary>
        public static void ExibirPontos(GoogleMap googleMap, List<PolygonMaps> poligonos, long? id)
        {
            var escolhidos = poligonos.Where(p => id.HasValue && p.id == id).ToList();
            if (escolhidos.Count == 0)
                escolhidos = poligonos;
            var pontos = escolhidos.SelectMany(p => (IEnumerable<LatLng>)p.polygon?.Points ?? p.polyline?.Points ?? new List<LatLng>()).ToList();
            if (pontos.Count == 0)
                return;
            var limites = new LatLngBounds.Builder();
            foreach (var ponto in pontos)
                limites.Include(ponto);
            googleMap.AnimateCamera(CameraUpdateFactory.NewLatLngBounds(limites.Build(), 50));
        }
    }
}
