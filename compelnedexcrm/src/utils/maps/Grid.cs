using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;

namespace com.pelnedex.crm.utils.maps
{
    /// <summary>A cell of a sketch's grid (row, column) with the points of its outline.</summary>
    public class Grid
    {
        public int Linha { get; }
        public int Coluna { get; }
        public List<LatLngMaps> Pontos { get; }
        public SentidoPontosGridCell Sentido { get; set; } = SentidoPontosGridCell.Horario;

        public Grid(int linha, int coluna, List<LatLngMaps> pontos)
        {
            Linha = linha;
            Coluna = coluna;
            Pontos = pontos ?? new List<LatLngMaps>();
        }

        /// <summary>The centre of the cell (the mean of its points).</summary>
        public LatLng Centro => Pontos.Count == 0 ? null : new LatLng(Pontos.Average(p => p.latitude), Pontos.Average(p => p.longitude));
    }
}
