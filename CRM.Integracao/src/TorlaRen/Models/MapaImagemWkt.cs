/*
 * Holds the WKT image of one map as a string plus its content type; MapaClient deserializes it as
 * a single object.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class MapaImagemWkt
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "wkt")]
        public string Wkt { get; set; }

        [JsonProperty(PropertyName = "wktContentType")]
        public string WktContentType { get; set; }

    }
}
