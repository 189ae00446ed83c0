/*
 * Maps the same weather JSON as Current, with two differences: clouds is read as a plain integer
 * rather than a nested object, and an optional rain object is added. Newtonsoft.Json cannot bind a
 * clouds value that is a JSON object to an int, so the choice between Current and Current2 depends
 * on the shape of the response. Dt, Sunrise and Sunset are Unix seconds, turned into local
 * DateTime values when read.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CRM.Integracao.OpenWeather.Models
{
    public class Current2
    {
        [JsonProperty("coord")]
        public Coord Coord { get; set; }

        [JsonProperty("weather")]
        public List<Weather> Weather { get; set; }

        [JsonProperty("base")]
        public string Base { get; set; }

        [JsonProperty("main")]
        public Main Main { get; set; }

        [JsonProperty("visibility")]
        public int Visibility { get; set; }

        [JsonProperty("wind")]
        public Wind Wind { get; set; }

        /// <summary>
        /// This is an integer, unlike Current.Clouds, so the JSON must carry a number under this
        /// key.
        /// </summary>
        [JsonProperty("clouds")]
        public int Clouds { get; set; }

        [JsonProperty("dt")]
        public int Dt { get; set; }
        public DateTime? Date => DateTimeOffset.FromUnixTimeSeconds(Dt).LocalDateTime;

        [JsonProperty("sys")]
        public Sys Sys { get; set; }

        [JsonProperty("timezone")]
        public int Timezone { get; set; }

        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("cod")]
        public int Cod { get; set; }

        [JsonProperty("sunrise")]
        public int Sunrise { get; set; }
        public DateTime? SunriseDate => DateTimeOffset.FromUnixTimeSeconds(Sunrise).LocalDateTime;

        [JsonProperty("sunset")]
        public int Sunset { get; set; }
        public DateTime? SunsetDate => DateTimeOffset.FromUnixTimeSeconds(Sunset).LocalDateTime;

        [JsonProperty("temp")]
        public double Temp { get; set; }

        [JsonProperty("feels_like")]
        public double FeelsLike { get; set; }

        [JsonProperty("pressure")]
        public int Pressure { get; set; }

        [JsonProperty("humidity")]
        public int Humidity { get; set; }

        [JsonProperty("dew_point")]
        public double DewPoint { get; set; }

        [JsonProperty("uvi")]
        public double Uvi { get; set; }

        [JsonProperty("wind_speed")]
        public double WindSpeed { get; set; }

        [JsonProperty("wind_deg")]
        public int WindDeg { get; set; }

        /// <summary>
        /// Stays null when the response has no rain key.
        /// </summary>
        [JsonProperty("rain")]
        public Rain Rain { get; set; }
    }
}
