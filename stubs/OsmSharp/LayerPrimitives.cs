// Stand-in for OsmSharp's LayerPrimitives (a map layer of drawn shapes) with the members this project
// calls: it keeps the shapes added to it.
using System.Collections.Generic;
using OsmSharp.Math.Geo;

namespace OsmSharp
{
    public class LayerPrimitives
    {
        public class Primitive
        {
            public string Tipo { get; set; }
            public GeoCoordinate[] Pontos { get; set; }
            public int Cor { get; set; }
            public double Largura { get; set; }
            public bool Preenchido { get; set; }
        }

        public List<Primitive> Primitives { get; } = new List<Primitive>();

        public void AddPolygon(GeoCoordinate[] points, int color, double width, bool fill)
        {
            Primitives.Add(new Primitive { Tipo = "Polygon", Pontos = points, Cor = color, Largura = width, Preenchido = fill });
        }

        public void AddPolyline(GeoCoordinate[] points, double width, int color)
        {
            Primitives.Add(new Primitive { Tipo = "Polyline", Pontos = points, Cor = color, Largura = width });
        }

        public void AddPoint(GeoCoordinate point, double size, int color)
        {
            Primitives.Add(new Primitive { Tipo = "Point", Pontos = new[] { point }, Cor = color, Largura = size });
        }
    }
}
