/*
 * Declares an asynchronous fetch of the Mapa list, plus three per-map fetches by mapaId that
 * return the CSV, WKT or shapefile image models.
 */
using CRM.Integracao.TorlaRen.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.Integracao.TorlaRen.RestClients.Interfaces
{
    public interface IMapaClient
    {
        Task<List<Mapa>> GetMapaSemImagem();
        Task<MapaImagemCsv> GetMapaCsv(long mapaId);
        Task<MapaImagemWkt> GetMapaWkt(long mapaId);
        Task<MapaImagemShapeFile> GetMapaShapeFile(long mapaId);
    }
}
