/*
 * JSON shapes for cloud cover and longitude/latitude, bound by Newtonsoft.Json to the lowercase
 * keys shown.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.OpenWeather.Models
{
    public class Clouds
    {
        [JsonProperty("all")]
        public int All { get; set; }
    }

    public class Coord
    {
        [JsonProperty("lon")]
        public double Lon { get; set; }
        [JsonProperty("lat")]
        public double Lat { get; set; }
    }
}
