/*
 * Maps a city record from JSON through Newtonsoft property names; MicroRegiao nests the next level
 * up, whose Estado leads on to Regiao and Pais, so one city payload can carry the whole chain.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Cidade
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "imagemcidade")]
        public string ImagemCidade { get; set; }

        [JsonProperty(PropertyName = "imagemcidadeContentType")]
        public string ImagemCidadeContentType { get; set; }

        [JsonProperty(PropertyName = "nomecidade")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "microregiao")]
        public MicroRegiao MicroRegiao { get; set; }



    }
}
