// Stand-in for the OpenWeather service (current weather, one-call forecast, reverse geocoding).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace IntegracaoServers
{
    /// <summary>
    /// Answers /data/2.5/weather, /data/2.5/onecall and /geo/1.0/reverse. The climate of a point
    /// is that of the nearest place of the data file the tester gives:
    /// { "appid": "key (optional: then any other key gets 401)",
    ///   "places": [ { "id": 1, "name": "Londrina", "state": "Paraná", "country": "BR", "zip": "86000",
    ///                 "lat": -23.31, "lon": -51.16, "temp": 24, "amplitude": 10, "humidity": 65,
    ///                 "pressure": 1015, "wind_speed": 3.5, "wind_deg": 120, "rain": [0, 3.2, 12] } ] }
    /// "temp" is the day's mean and "amplitude" its span (min 3h, max 15h solar time); "rain" is
    /// the mm of each day, taken in turn by the day's number. Sun times, day and night, UV and
    /// dew point are computed from the requested coordinates and the date.
    /// </summary>
    public class OpenWeatherServer : LocalServer
    {
        private readonly string appid;
        private readonly List<JsonObject> places;

        public OpenWeatherServer(string dataFile)
        {
            var data = dataFile == null ? new JsonObject() : JsonNode.Parse(File.ReadAllText(dataFile)).AsObject();
            appid = (string)data["appid"];
            places = (data["places"] as JsonArray ?? new JsonArray()).Select(p => p.AsObject()).ToList();
        }

        protected override void Map(WebApplication app)
        {
            app.MapGet("/data/2.5/weather", (HttpRequest r) => Answer(r, () => Weather(r)));
            app.MapGet("/data/2.5/onecall", (HttpRequest r) => Answer(r, () => OneCall(r)));
            app.MapGet("/geo/1.0/reverse", (HttpRequest r) => Answer(r, () => Reverse(r)));
        }

        private IResult Answer(HttpRequest r, Func<IResult> body)
        {
            if (string.IsNullOrEmpty(r.Query["appid"]) || (appid != null && appid != r.Query["appid"]))
                return Error(401, "Invalid API key.");
            try
            {
                return body();
            }
            catch (FormatException ex)
            {
                return Error(400, ex.Message);
            }
        }

        private static IResult Error(int code, string message)
        {
            return Json(new JsonObject { ["cod"] = code.ToString(), ["message"] = message }, code);
        }

        private static double Num(JsonObject o, string name, double def = 0)
        {
            return o[name] == null ? def : (double)o[name];
        }

        private static double Coordinate(HttpRequest r, string name, double limit)
        {
            if (!double.TryParse(r.Query[name], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) || Math.Abs(v) > limit)
                throw new FormatException("wrong " + (name == "lat" ? "latitude" : "longitude"));
            return v;
        }

        private static double Distance(double lat1, double lon1, double lat2, double lon2)
        {
            double rad = Math.PI / 180;
            double a = Math.Pow(Math.Sin((lat2 - lat1) * rad / 2), 2)
                + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Pow(Math.Sin((lon2 - lon1) * rad / 2), 2);
            return 2 * 6371 * Math.Asin(Math.Sqrt(a));
        }

        private IEnumerable<JsonObject> Nearest(double lat, double lon)
        {
            return places.OrderBy(p => Distance(lat, lon, Num(p, "lat"), Num(p, "lon")));
        }

        private IResult Weather(HttpRequest r)
        {
            JsonObject place;
            double lat, lon;
            string q = r.Query["q"], id = r.Query["id"], zip = r.Query["zip"];
            if (!string.IsNullOrEmpty(id))
                place = places.FirstOrDefault(p => p["id"]?.ToString() == id);
            else if (!string.IsNullOrEmpty(q))
                place = places.FirstOrDefault(p => string.Equals((string)p["name"], q.Split(',')[0].Trim(), StringComparison.OrdinalIgnoreCase));
            else if (!string.IsNullOrEmpty(zip))
                place = places.FirstOrDefault(p => (string)p["zip"] == zip.Split(',')[0].Trim());
            else
            {
                lat = Coordinate(r, "lat", 90);
                lon = Coordinate(r, "lon", 180);
                place = Nearest(lat, lon).FirstOrDefault();
                if (place != null)
                    return Json(CurrentWeather(place, lat, lon));
            }
            if (place == null)
                return Error(404, "city not found");

            return Json(CurrentWeather(place, Num(place, "lat"), Num(place, "lon")));
        }

        private IResult OneCall(HttpRequest r)
        {
            double lat = Coordinate(r, "lat", 90), lon = Coordinate(r, "lon", 180);
            var place = Nearest(lat, lon).FirstOrDefault();
            if (place == null)
                return Error(404, "no data for this location");

            var now = DateTimeOffset.UtcNow;
            var offset = (int)Math.Round(lon / 15.0);
            var current = Reading(place, lat, lon, now);
            var sun = Sun(lat, lon, LocalDay(lon, now));
            current["sunrise"] = sun.Item1;
            current["sunset"] = sun.Item2;
            current["visibility"] = 10000;

            var hourly = new JsonArray();
            var hour = new DateTimeOffset(now.Year, now.Month, now.Day, now.Hour, 0, 0, TimeSpan.Zero);
            for (int i = 0; i < 48; i++)
                hourly.Add(Reading(place, lat, lon, hour.AddHours(i)));

            var daily = new JsonArray();
            var today = LocalDay(lon, now);
            for (int i = 0; i < 8; i++)
                daily.Add(Day(place, lat, lon, today.AddDays(i)));

            var answer = new JsonObject
            {
                ["lat"] = lat,
                ["lon"] = lon,
                ["timezone"] = offset == 0 ? "Etc/GMT" : $"Etc/GMT{(offset > 0 ? "-" : "+")}{Math.Abs(offset)}",
                ["timezone_offset"] = offset * 3600,
                ["current"] = current,
                ["hourly"] = hourly,
                ["daily"] = daily
            };
            return Json(answer);
        }

        private IResult Reverse(HttpRequest r)
        {
            double lat = Coordinate(r, "lat", 90), lon = Coordinate(r, "lon", 180);
            int limit = int.TryParse(r.Query["limit"], out var l) ? l : 5;
            var list = new JsonArray();
            foreach (var p in Nearest(lat, lon).Take(limit))
                list.Add(new JsonObject
                {
                    ["name"] = (string)p["name"],
                    ["lat"] = Num(p, "lat"),
                    ["lon"] = Num(p, "lon"),
                    ["country"] = (string)p["country"],
                    ["state"] = (string)p["state"]
                });
            return Json(list);
        }

        /// <summary>
        /// The local calendar day at the point, by its time zone of whole hours.
        /// </summary>
        private static DateOnly LocalDay(double lon, DateTimeOffset utc)
        {
            return DateOnly.FromDateTime(utc.UtcDateTime.AddHours(Math.Round(lon / 15.0)));
        }

        private double DayRain(JsonObject place, DateOnly day)
        {
            var rain = place["rain"] as JsonArray;
            if (rain == null || rain.Count == 0)
                return 0;
            return (double)rain[day.DayNumber % rain.Count];
        }

        private static double Declination(DateOnly day)
        {
            return -23.44 * Math.Cos(2 * Math.PI * (day.DayOfYear + 10) / 365.0) * Math.PI / 180;
        }

        /// <summary>
        /// Sine of the sun's elevation at the point and instant.
        /// </summary>
        private static double SunHeight(double lat, double lon, DateTimeOffset utc)
        {
            double phi = lat * Math.PI / 180, delta = Declination(DateOnly.FromDateTime(utc.UtcDateTime));
            double solarHour = utc.UtcDateTime.TimeOfDay.TotalHours + lon / 15.0;
            double h = (solarHour - 12) * 15 * Math.PI / 180;
            return Math.Sin(phi) * Math.Sin(delta) + Math.Cos(phi) * Math.Cos(delta) * Math.Cos(h);
        }

        /// <summary>
        /// Sunrise and sunset of a local day, in Unix seconds.
        /// </summary>
        private static Tuple<long, long> Sun(double lat, double lon, DateOnly day)
        {
            double phi = lat * Math.PI / 180, delta = Declination(day);
            double cos = Math.Clamp(-Math.Tan(phi) * Math.Tan(delta), -1, 1);
            double halfDay = Math.Acos(cos) * 180 / Math.PI / 15;
            var noon = new DateTimeOffset(day.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero).AddHours(12 - lon / 15.0);
            return Tuple.Create(noon.AddHours(-halfDay).ToUnixTimeSeconds(), noon.AddHours(halfDay).ToUnixTimeSeconds());
        }

        private static double TempAt(JsonObject place, double lon, DateTimeOffset utc)
        {
            double solarHour = utc.UtcDateTime.TimeOfDay.TotalHours + lon / 15.0;
            return Math.Round(Num(place, "temp") + Num(place, "amplitude") / 2 * Math.Cos(2 * Math.PI * (solarHour - 15) / 24), 2);
        }

        private static int Humidity(JsonObject place, double temp, double rain)
        {
            return (int)Math.Clamp(Math.Round(Num(place, "humidity", 60) - (temp - Num(place, "temp")) * 2 + (rain > 0 ? 15 : 0)), 5, 100);
        }

        /// <summary>
        /// Dew point by the Magnus formula.
        /// </summary>
        private static double DewPoint(double temp, int humidity)
        {
            double a = 17.27, b = 237.7;
            double alpha = a * temp / (b + temp) + Math.Log(humidity / 100.0);
            return Math.Round(b * alpha / (a - alpha), 2);
        }

        private static JsonArray Conditions(double rain, bool day)
        {
            int id; string main, description, icon;
            if (rain <= 0) { id = 800; main = "Clear"; description = "céu limpo"; icon = "01"; }
            else if (rain < 5) { id = 500; main = "Rain"; description = "chuva leve"; icon = "10"; }
            else if (rain < 20) { id = 501; main = "Rain"; description = "chuva moderada"; icon = "10"; }
            else { id = 502; main = "Rain"; description = "chuva forte"; icon = "10"; }
            return new JsonArray(new JsonObject { ["id"] = id, ["main"] = main, ["description"] = description, ["icon"] = icon + (day ? "d" : "n") });
        }

        private static int Clouds(double rain)
        {
            return rain <= 0 ? 10 : rain < 5 ? 60 : 90;
        }

        /// <summary>
        /// One reading in the one-call shape (current and hourly).
        /// </summary>
        private JsonObject Reading(JsonObject place, double lat, double lon, DateTimeOffset utc)
        {
            double rain = DayRain(place, LocalDay(lon, utc));
            double temp = TempAt(place, lon, utc);
            int humidity = Humidity(place, temp, rain);
            double height = SunHeight(lat, lon, utc);
            var o = new JsonObject
            {
                ["dt"] = utc.ToUnixTimeSeconds(),
                ["temp"] = temp,
                ["feels_like"] = temp,
                ["pressure"] = (int)Num(place, "pressure", 1013),
                ["humidity"] = humidity,
                ["dew_point"] = DewPoint(temp, humidity),
                ["uvi"] = Math.Round(Math.Max(0, 12.5 * height), 2),
                ["clouds"] = Clouds(rain),
                ["wind_speed"] = Num(place, "wind_speed"),
                ["wind_deg"] = (int)Num(place, "wind_deg"),
                ["weather"] = Conditions(rain, height > 0),
                ["pop"] = rain > 0 ? Math.Round(Math.Min(1, 0.4 + rain / 25), 2) : 0
            };
            if (rain > 0)
                o["rain"] = new JsonObject { ["1h"] = Math.Round(rain / 24, 2) };
            return o;
        }

        private JsonObject Day(JsonObject place, double lat, double lon, DateOnly day)
        {
            double rain = DayRain(place, day);
            var sun = Sun(lat, lon, day);
            var noon = new DateTimeOffset(day.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero).AddHours(12 - Math.Round(lon / 15.0));
            double mean = Num(place, "temp"), half = Num(place, "amplitude") / 2;
            double temp = TempAt(place, lon, noon);
            int humidity = Humidity(place, mean, rain);
            var o = new JsonObject
            {
                ["dt"] = noon.ToUnixTimeSeconds(),
                ["sunrise"] = sun.Item1,
                ["sunset"] = sun.Item2,
                ["temp"] = new JsonObject
                {
                    ["day"] = temp,
                    ["min"] = Math.Round(mean - half, 2),
                    ["max"] = Math.Round(mean + half, 2),
                    ["night"] = TempAt(place, lon, noon.AddHours(10)),
                    ["eve"] = TempAt(place, lon, noon.AddHours(6)),
                    ["morn"] = TempAt(place, lon, noon.AddHours(-6))
                },
                ["pressure"] = (int)Num(place, "pressure", 1013),
                ["humidity"] = humidity,
                ["dew_point"] = DewPoint(mean, humidity),
                ["wind_speed"] = Num(place, "wind_speed"),
                ["wind_deg"] = (int)Num(place, "wind_deg"),
                ["weather"] = Conditions(rain, true),
                ["clouds"] = Clouds(rain),
                ["pop"] = rain > 0 ? Math.Round(Math.Min(1, 0.4 + rain / 25), 2) : 0,
                ["uvi"] = Math.Round(Math.Max(0, 12.5 * SunHeight(lat, lon, new DateTimeOffset(day.ToDateTime(TimeOnly.MinValue), TimeSpan.Zero).AddHours(12 - lon / 15.0))), 2)
            };
            if (rain > 0)
                o["rain"] = rain;
            return o;
        }

        /// <summary>
        /// The current-weather shape: readings under "main" and "wind", cloud cover under "clouds".
        /// </summary>
        private JsonObject CurrentWeather(JsonObject place, double lat, double lon)
        {
            var now = DateTimeOffset.UtcNow;
            var reading = Reading(place, lat, lon, now);
            var sun = Sun(lat, lon, LocalDay(lon, now));
            double mean = Num(place, "temp"), half = Num(place, "amplitude") / 2;
            var o = new JsonObject
            {
                ["coord"] = new JsonObject { ["lon"] = lon, ["lat"] = lat },
                ["weather"] = reading["weather"].DeepClone(),
                ["base"] = "stations",
                ["main"] = new JsonObject
                {
                    ["temp"] = (double)reading["temp"],
                    ["feels_like"] = (double)reading["feels_like"],
                    ["temp_min"] = Math.Round(mean - half, 2),
                    ["temp_max"] = Math.Round(mean + half, 2),
                    ["pressure"] = (int)reading["pressure"],
                    ["humidity"] = (int)reading["humidity"]
                },
                ["visibility"] = 10000,
                ["wind"] = new JsonObject { ["speed"] = (double)reading["wind_speed"], ["deg"] = (int)reading["wind_deg"] },
                ["clouds"] = new JsonObject { ["all"] = (int)reading["clouds"] },
                ["dt"] = now.ToUnixTimeSeconds(),
                ["sys"] = new JsonObject { ["country"] = (string)place["country"], ["sunrise"] = sun.Item1, ["sunset"] = sun.Item2 },
                ["timezone"] = (int)Math.Round(lon / 15.0) * 3600,
                ["id"] = place["id"] == null ? 0 : (int)place["id"],
                ["name"] = (string)place["name"],
                ["cod"] = 200
            };
            if (reading["rain"] != null)
                o["rain"] = reading["rain"].DeepClone();
            return o;
        }
    }
}
