// Stand-in for the TorlaRen REST service (machinery, maps, crops, properties, orders, log book, upload).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace IntegracaoServers
{
    /// <summary>
    /// Keeps named collections of JSON records, seeded from an optional file
    /// ({ "propriedades": [...], "safras": [...], "mapaimagems": [...], ... }) and grown by what
    /// clients post. GET /api/{collection}[/{id}] and POST /api/{collection} work on any
    /// collection; the service's special routes answer from the same store: log book by crop,
    /// crops by property or as id and name, maps without their image, a map's CSV, shapefile and
    /// WKT renderings (by the record's "mapa_id", or its "id" when it has none) and the two
    /// uploads, kept in "uploads".
    /// </summary>
    public class TorlaRenServer : LocalServer
    {
        private readonly Dictionary<string, List<JsonObject>> store = new Dictionary<string, List<JsonObject>>();

        public TorlaRenServer(string seedFile = null)
        {
            if (seedFile == null)
                return;
            foreach (var kv in JsonNode.Parse(File.ReadAllText(seedFile)).AsObject())
                store[kv.Key] = kv.Value.AsArray().Select(o => o.DeepClone().AsObject()).ToList();
        }

        /// <summary>
        /// A copy of one collection as it stands.
        /// </summary>
        public List<JsonObject> Collection(string name)
        {
            lock (store)
                return store.TryGetValue(name, out var list) ? list.Select(o => o.DeepClone().AsObject()).ToList() : new List<JsonObject>();
        }

        private List<JsonObject> Where(string name, Func<JsonObject, bool> filter)
        {
            return Collection(name).Where(filter).ToList();
        }

        private static string Text(JsonNode node)
        {
            return node?.ToString();
        }

        private static IResult List(IEnumerable<JsonObject> list)
        {
            return Json(new JsonArray(list.Select(o => (JsonNode)o).ToArray()));
        }

        private static IResult Error(int status, string title)
        {
            return Json(new JsonObject { ["status"] = status, ["title"] = title }, status);
        }

        private static IResult One(JsonObject o)
        {
            return o == null ? Error(404, "Not Found") : Json(o);
        }

        /// <summary>
        /// page, size and sort ("field,asc|desc") as the service takes them; no size means all.
        /// </summary>
        private static IEnumerable<JsonObject> Page(HttpRequest r, IEnumerable<JsonObject> list)
        {
            string sort = r.Query["sort"];
            if (!string.IsNullOrEmpty(sort))
            {
                var parts = sort.Split(',');
                list = parts.Length > 1 && parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase)
                    ? list.OrderByDescending(o => Text(o[parts[0]]), StringComparer.Ordinal)
                    : list.OrderBy(o => Text(o[parts[0]]), StringComparer.Ordinal);
            }
            if (int.TryParse(r.Query["size"], out var size))
            {
                int.TryParse(r.Query["page"], out var page);
                list = list.Skip(page * size).Take(size);
            }
            return list;
        }

        private static Func<JsonObject, bool> OfMap(string id)
        {
            return o => Text(o["mapa_id"] ?? o["id"]) == id;
        }

        private JsonObject Add(string name, JsonObject o)
        {
            lock (store)
            {
                if (!store.TryGetValue(name, out var list))
                    store[name] = list = new List<JsonObject>();
                if (o["id"] == null || Text(o["id"]) == "")
                    o["id"] = list.Select(x => long.TryParse(Text(x["id"]), out var n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
                list.Add(o);
                return o.DeepClone().AsObject();
            }
        }

        protected override void Map(WebApplication app)
        {
            app.MapGet("/api/diariosporsafra/{id}", (string id) => List(Where("diariodebordos", o => Text(o["safra_id"]) == id)));
            app.MapGet("/api/safras/porPropriedade/{id}", (string id) => List(Where("safras", o => Text(o["propriedade"]?["id"]) == id)));
            app.MapGet("/api/safras/IdNome", () => List(Collection("safras").Select(o => new JsonObject { ["id"] = o["id"]?.DeepClone(), ["nomesafra"] = o["nomesafra"]?.DeepClone() })));
            app.MapGet("/api/mapaimagemssemimagem", (HttpRequest r) => List(Page(r, Collection("mapaimagems").Select(o =>
            {
                o.Remove("imagem");
                o.Remove("imagemContentType");
                return o;
            }))));
            app.MapGet("/api/mapaimagemscsv/{id}", (string id) => List(Where("mapaimagemscsv", OfMap(id))));
            app.MapGet("/api/mapaimagemsshapefile/{id}", (string id) => One(Where("mapaimagemsshapefile", OfMap(id)).FirstOrDefault()));
            app.MapGet("/api/mapaimagemswkt/{id}", (string id) => One(Where("mapaimagemswkt", OfMap(id)).FirstOrDefault()));

            app.MapPost("/api/uploadDC", async (HttpRequest r) =>
            {
                if (!r.HasFormContentType)
                    return Error(400, "Bad Request");
                var form = await r.ReadFormAsync();
                var file = form.Files["procUp"];
                if (file == null)
                    return Error(400, "procUp missing");
                using var ms = new MemoryStream();
                await file.CopyToAsync(ms);
                Add("uploads", new JsonObject { ["campo"] = "procUp", ["nome"] = file.FileName, ["conteudo"] = Convert.ToBase64String(ms.ToArray()) });
                return Results.Ok();
            });
            app.MapPost("/api/uploadFileProc", async (HttpRequest r) =>
            {
                if (!r.HasFormContentType)
                    return Error(400, "Bad Request");
                var form = await r.ReadFormAsync();
                if (string.IsNullOrEmpty(form["fileName"]))
                    return Error(400, "fileName missing");
                Add("uploads", new JsonObject { ["campo"] = "fileContent", ["nome"] = (string)form["fileName"], ["conteudo"] = (string)form["fileContent"] });
                return Results.Ok();
            });

            app.MapGet("/api/{collection}", (string collection, HttpRequest r) => List(Page(r, Collection(collection))));
            app.MapGet("/api/{collection}/{id}", (string collection, string id) => One(Where(collection, o => Text(o["id"]) == id).FirstOrDefault()));
            app.MapPost("/api/{collection}", async (string collection, HttpRequest r) =>
            {
                JsonObject o;
                try
                {
                    o = (await JsonNode.ParseAsync(r.Body)) as JsonObject;
                }
                catch (System.Text.Json.JsonException)
                {
                    o = null;
                }
                if (o == null)
                    return Error(400, "Bad Request");
                return Json(Add(collection, o), 201);
            });
        }
    }
}
