/*
 * Safra is a Newtonsoft.Json data shape whose attributes map lowercase wire names to properties,
 * and each record nests a Cultura and a Propriedade object.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Safra
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "nomesafra")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "ano")]
        public int Ano { get; set; }

        /// <summary>
        /// Bound to the wire key "safra" and kept as text, separate from Nome and Ano.
        /// </summary>
        [JsonProperty(PropertyName = "safra")]
        public string SafraPeriodo { get; set; }

        [JsonProperty(PropertyName = "cultura")]
        public Cultura Cultura { get; set; }

        [JsonProperty(PropertyName = "propriedade")]
        public Propriedade Propriedade { get; set; }
    }
}
