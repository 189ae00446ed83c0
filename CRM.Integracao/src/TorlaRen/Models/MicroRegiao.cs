/*
 * Maps a micro-region record from JSON: name, SiglaMicroregiao, an image with its content type,
 * and the nested Estado above it.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class MicroRegiao
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "imagemmicroregiao")]
        public string ImagemMicroregiao { get; set; }

        [JsonProperty(PropertyName = "imagemmicroregiaoContentType")]
        public string ImagemMicroregiaoContentType { get; set; }

        [JsonProperty(PropertyName = "nomemicroregiao")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "siglamicroregiao")]
        public string SiglaMicroregiao { get; set; }

        /// <summary>
        /// A missing or null estado leaves this null, so walk the Cidade → MicroRegiao → Estado
        /// chain with null checks.
        /// </summary>
        [JsonProperty(PropertyName = "estado")]
        public Estado Estado { get; set; }

    }
}
