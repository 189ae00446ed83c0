using System;
using System.Globalization;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// A geographic point (decimal degrees) of a record or of the device: the origin or the
    /// destination of the freight distance on the order closing.
    /// </summary>
    public class PontoLocalizacao
    {
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }

        /// <summary>
        /// The point of a record whose coordinates are stored as text; null when either is
        /// missing or not a number.
        /// </summary>
        public static PontoLocalizacao De(string latitude, string longitude)
        {
            if (!double.TryParse(latitude?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double lat) ||
                !double.TryParse(longitude?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double lon))
                return null;
            return new PontoLocalizacao { Latitude = lat, Longitude = lon };
        }
    }

    /// <summary>A record that can be the destination of a distance: it carries a location.</summary>
    public interface ITagLocalizacaoEntidade
    {
        PontoLocalizacao PontoLocalizacao { get; }
    }
}
