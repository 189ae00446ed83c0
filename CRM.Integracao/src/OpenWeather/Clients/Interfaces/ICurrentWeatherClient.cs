/*
 * Declares four asynchronous lookups, each resolving to a Current result, keyed by city ID, city
 * name, coordinates or zip code.
 */
using System.Threading.Tasks;


using CRM.Integracao.OpenWeather.Models;

namespace CRM.Integracao.OpenWeather.Clients.Interfaces
{
    public interface ICurrentWeatherClient
    {
        Task<Current> GetWeatherByCityID(long CityID);
        /// <summary>
        /// StateCode and CountryCode default to null, so a city name alone is enough.
        /// </summary>
        Task<Current> GetWeatherByCityName(string CityName, string StateCode = null, string CountryCode = null);
        Task<Current> GetWeatherByLatLon(string Lat, string Lon);
        Task<Current> GetWeatherByZipCode(string ZipCode, string CountryCode);
    }
}
