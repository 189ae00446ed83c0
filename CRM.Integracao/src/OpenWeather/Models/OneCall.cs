using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CRM.Integracao.OpenWeather.Models
{
    /// <summary>
    /// The one-call response: the current reading, 48 hours and 8 days (today first).
    /// </summary>
    public class OneCall
    {
        [JsonProperty("lat")]
        public double Lat { get; set; }

        [JsonProperty("lon")]
        public double Lon { get; set; }

        [JsonProperty("timezone")]
        public string Timezone { get; set; }

        [JsonProperty("timezone_offset")]
        public int TimezoneOffset { get; set; }

        [JsonProperty("current")]
        public Current2 Current { get; set; }

        [JsonProperty("hourly")]
        public List<Hourly> Hourly { get; set; }

        [JsonProperty("daily")]
        public List<Daily> Daily { get; set; }
    }

    /// <summary>
    /// One hour of the forecast; Date is in the server's local time.
    /// </summary>
    public class Hourly
    {
        [JsonProperty("dt")]
        public int Dt { get; set; }
        public DateTime? Date => DateTimeOffset.FromUnixTimeSeconds(Dt).LocalDateTime;

        [JsonProperty("temp")]
        public double Temp { get; set; }

        [JsonProperty("humidity")]
        public int Humidity { get; set; }

        [JsonProperty("wind_speed")]
        public double WindSpeed { get; set; }

        [JsonProperty("wind_deg")]
        public int WindDeg { get; set; }

        [JsonProperty("weather")]
        public List<Weather> Weather { get; set; }

        [JsonProperty("pop")]
        public double Pop { get; set; }

        [JsonProperty("rain")]
        public Rain Rain { get; set; }
    }

    /// <summary>
    /// One day of the forecast; Rain is the day's total in mm and Pop the chance of rain (0 to 1).
    /// </summary>
    public class Daily
    {
        [JsonProperty("dt")]
        public int Dt { get; set; }
        public DateTime? Date => DateTimeOffset.FromUnixTimeSeconds(Dt).LocalDateTime;

        [JsonProperty("sunrise")]
        public int Sunrise { get; set; }
        public DateTime? SunriseDate => DateTimeOffset.FromUnixTimeSeconds(Sunrise).LocalDateTime;

        [JsonProperty("sunset")]
        public int Sunset { get; set; }
        public DateTime? SunsetDate => DateTimeOffset.FromUnixTimeSeconds(Sunset).LocalDateTime;

        [JsonProperty("temp")]
        public Temp Temp { get; set; }

        [JsonProperty("humidity")]
        public int Humidity { get; set; }

        [JsonProperty("wind_speed")]
        public double WindSpeed { get; set; }

        [JsonProperty("wind_deg")]
        public int WindDeg { get; set; }

        [JsonProperty("weather")]
        public List<Weather> Weather { get; set; }

        [JsonProperty("pop")]
        public double Pop { get; set; }

        [JsonProperty("rain")]
        public double Rain { get; set; }
    }

    /// <summary>
    /// A day's temperatures.
    /// </summary>
    public class Temp
    {
        [JsonProperty("day")]
        public double Day { get; set; }

        [JsonProperty("min")]
        public double Min { get; set; }

        [JsonProperty("max")]
        public double Max { get; set; }
    }
}
