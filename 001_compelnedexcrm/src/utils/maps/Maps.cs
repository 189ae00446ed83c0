using System;
using System.Collections.Generic;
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
    }
}
