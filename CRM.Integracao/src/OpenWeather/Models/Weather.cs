using Newtonsoft.Json;

namespace CRM.Integracao.OpenWeather.Models
{
    /// <summary>
    /// One weather condition; Description comes in the requested language and Icon is the
    /// service's icon code (e.g. "10d").
    /// </summary>
    public class Weather
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("main")]
        public string Main { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("icon")]
        public string Icon { get; set; }
    }

    /// <summary>
    /// Main readings of the current-weather response.
    /// </summary>
    public class Main
    {
        [JsonProperty("temp")]
        public double Temp { get; set; }

        [JsonProperty("feels_like")]
        public double FeelsLike { get; set; }

        [JsonProperty("temp_min")]
        public double TempMin { get; set; }

        [JsonProperty("temp_max")]
        public double TempMax { get; set; }

        [JsonProperty("pressure")]
        public int Pressure { get; set; }

        [JsonProperty("humidity")]
        public int Humidity { get; set; }
    }

    /// <summary>
    /// Wind of the current-weather response; Deg is the bearing in degrees.
    /// </summary>
    public class Wind
    {
        [JsonProperty("speed")]
        public double Speed { get; set; }

        [JsonProperty("deg")]
        public int Deg { get; set; }
    }

    /// <summary>
    /// Country and sun times of the current-weather response, in Unix seconds.
    /// </summary>
    public class Sys
    {
        [JsonProperty("country")]
        public string Country { get; set; }

        [JsonProperty("sunrise")]
        public int Sunrise { get; set; }

        [JsonProperty("sunset")]
        public int Sunset { get; set; }
    }

    /// <summary>
    /// Rain volume in mm over the last hour; absent from the JSON when it does not rain.
    /// </summary>
    public class Rain
    {
        [JsonProperty("1h")]
        public double _1h { get; set; }
    }
}
