/*
 * Maps an order sent to and read from the pedidos endpoint: map ids and types as text, a nested
 * Maquinario and Safra, a flow value and a shapefile string.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Pedido
    {
        [JsonProperty(PropertyName = "idsmapas")]
        public string IdsMapas { get; set; }

        [JsonProperty(PropertyName = "maquinario")]
        public Maquinario Maquinario { get; set; }

        [JsonProperty(PropertyName = "vazao")]
        public double Vazao { get; set; }

        [JsonProperty(PropertyName = "tipos")]
        public string Tipos { get; set; }

        [JsonProperty(PropertyName = "safra")]
        public Safra Safra { get; set; }

        /// <summary>
        /// Id is a string here, unlike the long ids of the other models.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "shapefile")]
        public string Shapefile { get; set; }

        /// <summary>
        /// Starts as "aguardando" for a new order; a status present in the JSON replaces it.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; } = "aguardando";

    }
}
