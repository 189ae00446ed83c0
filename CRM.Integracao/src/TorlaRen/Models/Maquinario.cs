/*
 * Maps a machine record from JSON: id, brand, model, monitor and size, all text apart from the id.
 * Pedido nests it.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Maquinario
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "marca")]
        public string Marca { get; set; }

        [JsonProperty(PropertyName = "modelo")]
        public string Modelo { get; set; }

        [JsonProperty(PropertyName = "monitor")]
        public string Monitor { get; set; }

        [JsonProperty(PropertyName = "tamanho")]
        public string Tamanho { get; set; }

    }
}
