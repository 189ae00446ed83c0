/*
 * Fetches map data from the REST service: maps that have no image yet, and the CSV, shapefile or
 * WKT image of one map by id. Each call sends a GET on the shared Client and checks the status
 * with VerifyStatus from the base class. On success the body is deserialized into the matching
 * model; otherwise the call returns null without reading the body.
 */
using CRM.Integracao.TorlaRen.Models;
using CRM.Integracao.TorlaRen.RestClients.Interfaces;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients
{
    public class MapaClient : BaseClient<Mapa>, IMapaClient
    {
        public MapaClient(HttpClient client = null) : base(client)
        {
        }

        public async Task<MapaImagemCsv> GetMapaCsv(long mapaId)
        {
            var url = "api/mapaimagemscsv/" + mapaId;


            MapaImagemCsv image;
            var result = await Client.GetAsync(url);
            if (VerifyStatus(result.StatusCode))
            {
                // This endpoint answers with a list even for a single map id.
                var lista = JsonConvert.DeserializeObject<List<MapaImagemCsv>>(await result.Content.ReadAsStringAsync());

                // Only the first element is kept; an empty list gives null, the same as a rejected
                // status.
                image = lista.FirstOrDefault();
            }
            else
                image = null;

            return image;
        }

        public async Task<List<Mapa>> GetMapaSemImagem()
        {
            // The leading slash resolves from the host root rather than under any path in
            // BaseAddress; the query asks for page 0, up to 9999 items, sorted by data descending.
            var url = "/api/mapaimagemssemimagem?page=0&size=9999&sort=data,desc";
            var result = await Client.GetAsync(url);

            List<Mapa> mapas;
            if (VerifyStatus(result.StatusCode))
                mapas = DeserializeList(await result.Content.ReadAsStringAsync());
            else
                mapas = null;

            return mapas;
        }

        public async Task<MapaImagemShapeFile> GetMapaShapeFile(long mapaId)
        {
            // Unlike GetMapaCsv, the shapefile and WKT endpoints return one object, which is
            // deserialized directly.
            var url = "api/mapaimagemsshapefile/" + mapaId;

            MapaImagemShapeFile image;
            var result = await Client.GetAsync(url);
            if (VerifyStatus(result.StatusCode))
                image = JsonConvert.DeserializeObject<MapaImagemShapeFile>(await result.Content.ReadAsStringAsync());
            else
                image = null;

            return image;
        }

        public async Task<MapaImagemWkt> GetMapaWkt(long mapaId)
        {
            var url = "api/mapaimagemswkt/" + mapaId;

            MapaImagemWkt image;
            var result = await Client.GetAsync(url);
            if (VerifyStatus(result.StatusCode))
                image = JsonConvert.DeserializeObject<MapaImagemWkt>(await result.Content.ReadAsStringAsync());
            else
                image = null;

            return image;
        }
    }
}
