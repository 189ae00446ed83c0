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

        /// <summary>A polygon point that does or does not start a new ring.</summary>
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

        /// <summary>
        /// The point of a location; one without coordinates (or with text that is no number) is
        /// 0,0, which the callers read as "no position".
        /// </summary>
        public LatLngMaps(global::com.pelnedex.crm.domain.local.Local local)
            : this(Coordenada(local?.latitude), Coordenada(local?.longitude))
        {
        }

        /// <summary>
        /// The point of a property; one without coordinates is 0,0 like a location's.
        /// </summary>
        public LatLngMaps(global::com.pelnedex.crm.domain.propriedade.Propriedade propriedade)
            : this(Coordenada(propriedade?.latitude), Coordenada(propriedade?.longitude))
        {
        }

        /// <summary>A coordinate stored as text, with either '.' or ',' as decimal mark.</summary>
        private static double Coordenada(string valor)
        {
            if (string.IsNullOrWhiteSpace(valor))
                return 0;
            double coordenada;
            return double.TryParse(valor.Trim().Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out coordenada) ? coordenada : 0;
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
