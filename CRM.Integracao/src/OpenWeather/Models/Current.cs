/*
 * Receives a weather response deserialized by Newtonsoft.Json, mapping each lowercase JSON key
 * onto a typed property. Coordinates, conditions, main readings, wind, clouds and sys data arrive
 * as nested objects. Unix timestamps arrive as whole seconds, and three read-only properties turn
 * them into local DateTime values on demand. Fields missing from the JSON keep their defaults of
 * zero or null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CRM.Integracao.OpenWeather.Models
{
    public class Current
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

        [JsonProperty("clouds")]
        public Clouds Clouds { get; set; }

        [JsonProperty("dt")]
        public int Dt { get; set; }
        /// <summary>
        /// Converted to the server's local time zone, not the city's Timezone offset. Although
        /// typed as nullable, it always yields a value, and an absent dt (0) gives the Unix epoch
        /// in local time.
        /// </summary>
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
        /// <summary>
        /// Uses the same conversion as Date, applied to the sunrise seconds; SunsetDate below works
        /// the same way.
        /// </summary>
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
    }
}
