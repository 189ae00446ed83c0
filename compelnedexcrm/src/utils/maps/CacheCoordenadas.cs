/*
 * Plain holder of two latitudes, two longitudes and vertical and horizontal grid polygon counts,
 * with no behavior of its own.
 */
using Android.OS;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.utils.maps
{
    class CacheCoordenadas
    {
        public double PROXIMO_PONTO_INICIAL_latitude { get; set; }
        public double PONTO_NE_POLIGONO_latitude { get; set; }
        public double PROXIMO_PONTO_INICIAL_longitude { get; set; }
        public double PONTO_SE_POLIGONO_longitude { get; set; }
        public int verticalGridPolygonCount { get; set; }
        public int horizontalGridPolygonCount { get; set; }
    }
}
