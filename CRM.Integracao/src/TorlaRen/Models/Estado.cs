/*
 * Maps a state record from JSON: name, SiglaEstado, an image string with its content type, and a
 * nested Regiao that in turn carries Pais.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Estado
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "imagemestado")]
        public string ImagemEstado { get; set; }

        [JsonProperty(PropertyName = "imagemestadoContentType")]
        public string ImagemEstadoContentType { get; set; }

        [JsonProperty(PropertyName = "nomeestado")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "siglaestado")]
        public string SiglaEstado { get; set; }

        [JsonProperty(PropertyName = "regiao")]
        public Regiao Regiao { get; set; }

    }
}
