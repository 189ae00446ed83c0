using CRM.Integracao.OpenWeather.Clients.Interfaces;
using CRM.Integracao.OpenWeather.Models;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.OpenWeather.Clients
{
    /// <summary>
    /// Current weather ("weather" endpoint) by city id, city name, coordinates or zip code.
    /// </summary>
    public class CurrentWeatherClient : BaseClient, ICurrentWeatherClient
    {
        public CurrentWeatherClient(HttpClient client = null, string appID = null) : base(client, appID)
        {
        }

        public Task<Current> GetWeatherByCityID(long CityID)
        {
            return GetAsync<Current>($"weather?id={CityID}");
        }

        /// <summary>
        /// The query is "city[,state[,country]]"; a country without a state keeps the empty state
        /// slot so the country stays third.
        /// </summary>
        public Task<Current> GetWeatherByCityName(string CityName, string StateCode = null, string CountryCode = null)
        {
            var q = CityName;
            if (!string.IsNullOrEmpty(StateCode) || !string.IsNullOrEmpty(CountryCode))
                q += "," + StateCode;
            if (!string.IsNullOrEmpty(CountryCode))
                q += "," + CountryCode;

            return GetAsync<Current>($"weather?q={Uri.EscapeDataString(q)}");
        }

        public Task<Current> GetWeatherByLatLon(string Lat, string Lon)
        {
            return GetAsync<Current>($"weather?lat={Lat}&lon={Lon}");
        }

        public Task<Current> GetWeatherByZipCode(string ZipCode, string CountryCode)
        {
            return GetAsync<Current>($"weather?zip={Uri.EscapeDataString(ZipCode + "," + CountryCode)}");
        }
    }
}
