using Newtonsoft.Json;

namespace CRM.Integracao.OpenWeather.Models
{
    /// <summary>
    /// A place found by the geocoding endpoint.
    /// </summary>
    public class Geocoding
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("lat")]
        public double Lat { get; set; }

        [JsonProperty("lon")]
        public double Lon { get; set; }

        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("state")]
        public string State { get; set; }
    }
}
