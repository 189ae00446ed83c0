using CRM.Integracao.OpenWeather.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.OpenWeather.Clients
{
    /// <summary>
    /// Place names for coordinates (reverse geocoding).
    /// </summary>
    public class GeocodingClient : BaseClient
    {
        public GeocodingClient(HttpClient client = null, string appID = null) : base(client, appID)
        {
        }

        /// <summary>
        /// The geocoding endpoint sits beside the weather one at the host root, so the path starts
        /// with a slash. Limit caps the number of places returned, nearest first.
        /// </summary>
        public Task<List<Geocoding>> GetReverseGeocodingByLatLon(string Lat, string Lon, int Limit)
        {
            return GetAsync<List<Geocoding>>($"/geo/1.0/reverse?lat={Lat}&lon={Lon}&limit={Limit}");
        }
    }
}
