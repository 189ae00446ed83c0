/*
 * Maps a country record from JSON: name, SiglaPais and an image with its content type. It sits at
 * the top of the location chain and nests nothing further.
 */
using Newtonsoft.Json;


namespace CRM.Integracao.TorlaRen.Models
{
    public class Pais
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "imagempais")]
        public string ImagemPais { get; set; }

        [JsonProperty(PropertyName = "imagempaisContentType")]
        public string ImagemPaisContentType { get; set; }

        [JsonProperty(PropertyName = "nomepais")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "siglapais")]
        public string SiglaPais { get; set; }

    }
}
