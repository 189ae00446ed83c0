/*
 * Maps a region record from JSON: name, an image with its content type, and the nested Pais above
 * it.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Regiao
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "imagemregiao")]
        public string ImagemRegiao { get; set; }

        [JsonProperty(PropertyName = "imagemregiaoContentType")]
        public string ImagemRegiaoContentType { get; set; }

        [JsonProperty(PropertyName = "nomeregiao")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "pais")]
        public Pais Pais { get; set; }

    }
}
