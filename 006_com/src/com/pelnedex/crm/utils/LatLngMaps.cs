namespace com.pelnedex.crm.utils
{
    /// <summary>
    /// A point of a map drawing (field sketch, property outline) in decimal degrees. A polygon's
    /// points carry whether they start a new ring (PontoInicio), the value that names the area
    /// they belong to and the kind of drawing.
    /// </summary>
    public class LatLngMaps
    {
        public LatLngMaps(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
        }

        public LatLngMaps(double latitude, double longitude, bool pontoInicio)
            : this(latitude, longitude)
        {
            this.PontoInicio = pontoInicio;
        }

        public LatLngMaps(double latitude, double longitude, bool pontoInicio, string valor, string tipo)
            : this(latitude, longitude)
        {
            this.PontoInicio = pontoInicio;
            this.Valor = valor;
            this.Tipo = tipo;
        }

        public double latitude { get; set; }

        public double longitude { get; set; }

        public bool PontoInicio { get; set; }

        public string Valor { get; set; }

        public string Tipo { get; set; }

        /// <summary>
        /// The same values under the names the map screens read them by.
        /// </summary>
        public string valor { get { return Valor; } set { Valor = value; } }

        public bool pontoInicio { get { return PontoInicio; } set { PontoInicio = value; } }
    }
}
