/*
 * Holds the shapefile image of one map as a string plus its content type; MapaClient deserializes
 * it as a single object.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class MapaImagemShapeFile
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "shapefile")]
        public string ShapeFile { get; set; }

        [JsonProperty(PropertyName = "shapefileContentType")]
        public string ShapeFileContentType { get; set; }



    }
}
