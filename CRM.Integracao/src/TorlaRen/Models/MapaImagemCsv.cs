/*
 * Holds the CSV image of one map as a string plus its content type, keyed by the map id used in
 * the request.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class MapaImagemCsv
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "csv")]
        public string Csv { get; set; }

        [JsonProperty(PropertyName = "csvContentType")]
        public string CsvContentType { get; set; }




    }
}
