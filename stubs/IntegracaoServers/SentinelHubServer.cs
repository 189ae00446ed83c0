// Stand-in for the SentinelHub WMS service (GetMap and GetFeatureInfo of the NDVI layer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace IntegracaoServers
{
    /// <summary>
    /// Answers /v1/wms/{instance}. A satellite pass is taken every 5 days from 2017-01-01 at
    /// 13:30 UTC; a request gets the latest pass within its TIME ("start/end"). The vegetation
    /// index of a point is computed from its coordinates and the pass date, and GetMap paints it
    /// with the layer's colour map, leaving transparent what lies outside GEOMETRY (a WKT polygon
    /// of "lat lon" points) or the whole image when no pass falls in the period. BBOX is
    /// "minLat,minLon,maxLat,maxLon" (epsg:4326 axis order). When an instance is given, any other
    /// answers 401.
    /// </summary>
    public class SentinelHubServer : LocalServer
    {
        private const int MAX_SIZE = 2500;

        private static readonly DateTime FIRST_PASS = new DateTime(2017, 1, 1, 13, 30, 0, DateTimeKind.Utc);

        /// <summary>
        /// The layer's colour map: the colour of each index class, by the class's upper bound.
        /// </summary>
        private static readonly (double, string)[] COLOR_MAP =
        {
            (0.10, "583516"), (0.15, "FF0000"), (0.20, "FF2A00"), (0.25, "FF5400"), (0.30, "FF7F00"),
            (0.35, "FFA900"), (0.40, "FFD400"), (0.45, "00FF00"), (0.50, "00EB00"), (0.55, "00D700"),
            (0.60, "00C400"), (0.65, "00B000"), (0.70, "009D00"), (0.75, "008900"), (0.80, "007600"),
            (0.85, "006200"), (0.90, "004F00"), (1.00, "002A00")
        };

        private readonly string instance;

        public SentinelHubServer(string instance = null)
        {
            this.instance = instance;
        }

        protected override void Map(WebApplication app)
        {
            app.MapGet("/v1/wms/{instance}", (string instance, HttpRequest r) =>
            {
                if (this.instance != null && this.instance != instance)
                    return Error(401, "Invalid instance");
                try
                {
                    switch (((string)r.Query["REQUEST"] ?? "").ToUpperInvariant())
                    {
                        case "GETMAP": return GetMap(r);
                        case "GETFEATUREINFO": return GetFeatureInfo(r);
                        default: return Error(400, "Unsupported REQUEST");
                    }
                }
                catch (FormatException ex)
                {
                    return Error(400, ex.Message);
                }
            });
        }

        private static IResult Error(int code, string message)
        {
            return Json(new JsonObject { ["code"] = code, ["message"] = message }, code);
        }

        private static double[] Box(HttpRequest r)
        {
            var parts = ((string)r.Query["BBOX"] ?? "").Split(',');
            if (parts.Length != 4 || !parts.All(p => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
                throw new FormatException("Invalid BBOX");
            var box = parts.Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            if (box[0] >= box[2] || box[1] >= box[3])
                throw new FormatException("Invalid BBOX");
            return box;
        }

        private static int Size(HttpRequest r, string name)
        {
            if (!int.TryParse(r.Query[name], out var v) || v <= 0)
                throw new FormatException("Invalid " + name);
            if (v > MAX_SIZE)
                throw new FormatException(name + " exceeds " + MAX_SIZE);
            return v;
        }

        /// <summary>
        /// The latest pass within "start/end" (a single date stands for that day), or null.
        /// </summary>
        private static DateTime? Pass(HttpRequest r)
        {
            var parts = ((string)r.Query["TIME"] ?? "").Split('/');
            if (!DateTime.TryParse(parts[0], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var start)
                || !DateTime.TryParse(parts[parts.Length - 1], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var end))
                throw new FormatException("Invalid TIME");
            if (end.TimeOfDay == TimeSpan.Zero)
                end = end.AddDays(1).AddTicks(-1);

            int passes = (int)Math.Floor((end - FIRST_PASS).TotalDays / 5);
            if (passes < 0)
                return null;
            var pass = FIRST_PASS.AddDays(passes * 5);
            return pass >= start ? pass : (DateTime?)null;
        }

        private static double Index(double lat, double lon, DateTime pass)
        {
            double v = 0.5 + 0.25 * Math.Sin(lat * 3000) * Math.Cos(lon * 3000) + 0.15 * Math.Sin(2 * Math.PI * pass.DayOfYear / 365.0);
            return Math.Round(Math.Clamp(v, 0.05, 1), 4);
        }

        private static string Color(double index)
        {
            return COLOR_MAP.First(c => index <= c.Item1 || c.Item1 == 1.00).Item2;
        }

        private static List<(double, double)> Polygon(string wkt)
        {
            if (string.IsNullOrEmpty(wkt))
                return null;
            var body = wkt.Trim();
            if (!body.StartsWith("POLYGON((", StringComparison.OrdinalIgnoreCase) || !body.EndsWith("))"))
                throw new FormatException("Invalid GEOMETRY");
            return body.Substring(9, body.Length - 11).Split(',').Select(p =>
            {
                var xy = p.Trim().Split(' ');
                return (double.Parse(xy[0], CultureInfo.InvariantCulture), double.Parse(xy[1], CultureInfo.InvariantCulture));
            }).ToList();
        }

        /// <summary>
        /// Ray casting: a point is inside when a ray from it crosses the ring an odd number of times.
        /// </summary>
        private static bool Inside(List<(double, double)> ring, double a, double b)
        {
            bool inside = false;
            for (int i = 0, j = ring.Count - 1; i < ring.Count; j = i++)
            {
                var (ai, bi) = ring[i];
                var (aj, bj) = ring[j];
                if ((bi > b) != (bj > b) && a < (aj - ai) * (b - bi) / (bj - bi) + ai)
                    inside = !inside;
            }
            return inside;
        }

        private IResult GetMap(HttpRequest r)
        {
            var box = Box(r);
            int width = Size(r, "WIDTH"), height = Size(r, "HEIGHT");
            if (!((string)r.Query["FORMAT"] ?? "image/png").StartsWith("image/png"))
                throw new FormatException("Unsupported FORMAT");
            var ring = Polygon(r.Query["GEOMETRY"]);
            var pass = Pass(r);

            var rgba = new byte[width * height * 4];
            if (pass.HasValue)
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        double lat = box[2] - (y + 0.5) / height * (box[2] - box[0]);
                        double lon = box[1] + (x + 0.5) / width * (box[3] - box[1]);
                        if (ring != null && !Inside(ring, lat, lon))
                            continue;
                        var hex = Color(Index(lat, lon, pass.Value));
                        int k = (y * width + x) * 4;
                        rgba[k] = Convert.ToByte(hex.Substring(0, 2), 16);
                        rgba[k + 1] = Convert.ToByte(hex.Substring(2, 2), 16);
                        rgba[k + 2] = Convert.ToByte(hex.Substring(4, 2), 16);
                        rgba[k + 3] = 255;
                    }

            return Results.Bytes(Png(width, height, rgba), "image/png");
        }

        private IResult GetFeatureInfo(HttpRequest r)
        {
            var box = Box(r);
            int width = Size(r, "WIDTH"), height = Size(r, "HEIGHT");
            if (!int.TryParse(r.Query["i"], out var i) || !int.TryParse(r.Query["j"], out var j) || i < 0 || j < 0 || i >= width || j >= height)
                throw new FormatException("Invalid i/j");
            var pass = Pass(r);

            var features = new JsonArray();
            if (pass.HasValue)
            {
                double lat = box[2] - (j + 0.5) / height * (box[2] - box[0]);
                double lon = box[1] + (i + 0.5) / width * (box[3] - box[1]);
                features.Add(new JsonObject
                {
                    ["type"] = "Feature",
                    ["geometry"] = null,
                    ["properties"] = new JsonObject
                    {
                        ["date"] = pass.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                        ["time"] = pass.Value.ToString("HH:mm:ss", CultureInfo.InvariantCulture),
                        ["NDVI"] = Index(lat, lon, pass.Value)
                    }
                });
            }
            return Json(new JsonObject { ["type"] = "FeatureCollection", ["features"] = features });
        }

        /// <summary>
        /// An 8-bit RGBA PNG: signature, IHDR, one zlib IDAT of unfiltered rows, IEND.
        /// </summary>
        private static byte[] Png(int width, int height, byte[] rgba)
        {
            using var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });

            var ihdr = new byte[13];
            BigEndian(ihdr, 0, width);
            BigEndian(ihdr, 4, height);
            ihdr[8] = 8;
            ihdr[9] = 6;
            Chunk(ms, "IHDR", ihdr);

            using (var raw = new MemoryStream())
            {
                using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
                    for (int y = 0; y < height; y++)
                    {
                        z.WriteByte(0);
                        z.Write(rgba, y * width * 4, width * 4);
                    }
                Chunk(ms, "IDAT", raw.ToArray());
            }
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        private static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        private static readonly uint[] CRC_TABLE = Enumerable.Range(0, 256).Select(n =>
        {
            uint c = (uint)n;
            for (int k = 0; k < 8; k++)
                c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            return c;
        }).ToArray();

        private static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
                crc = CRC_TABLE[(crc ^ b) & 0xFF] ^ (crc >> 8);
            var tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail);
        }
    }
}
