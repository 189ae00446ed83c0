using CRM.Integracao.OpenWeather.Models;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.OpenWeather.Clients
{
    /// <summary>
    /// Current reading with the hourly and daily forecast ("onecall" endpoint) for a point.
    /// </summary>
    public class OneCallClient : BaseClient
    {
        public OneCallClient(HttpClient client = null, string appID = null) : base(client, appID)
        {
        }

        /// <summary>
        /// The minute-by-minute block is left out; the screens use only hours and days.
        /// </summary>
        public Task<OneCall> GetWeatherByLatLon(string Lat, string Lon)
        {
            return GetAsync<OneCall>($"onecall?lat={Lat}&lon={Lon}&exclude=minutely");
        }
    }
}
