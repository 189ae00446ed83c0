/*
 * Plain holder of a latitude/longitude pair as strings plus an integer count, with no JSON name
 * mappings.
 */
namespace CRM.Integracao.TorlaRen.Models
{
    public class Incidencia
    {
        public string Latitude { get; set; }

        public string Longitude { get; set; }

        public int QtdIncidencia { get; set; }
    }
}
