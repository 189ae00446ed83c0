/*
 * Maps a rural property record from JSON: owner documents and contacts, an image with its content
 * type, four coordinate bounds, the size, and a nested Cidade and Cooperativa. The Cidade carries
 * the full location chain up to Pais.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Propriedade
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "cpfproprietario")]
        public string CpfProprietario { get; set; }

        /// <summary>
        /// Filled from emailpropriedade; here the JSON name and the property name differ, as they
        /// also do for nomepropriedade below.
        /// </summary>
        [JsonProperty(PropertyName = "emailpropriedade")]
        public string EmailProprietario { get; set; }

        [JsonProperty(PropertyName = "imagempropriedade")]
        public string ImagemPropriedade { get; set; }

        [JsonProperty(PropertyName = "imagempropriedadeContentType")]
        public string ImagemPropriedadeContentType { get; set; }

        /// <summary>
        /// The four Maior/Menor latitude and longitude fields stay strings as received; parse them
        /// before comparing or computing with them.
        /// </summary>
        [JsonProperty(PropertyName = "maiorlatitude")]
        public string MaiorLatitude { get; set; }

        [JsonProperty(PropertyName = "maiorlongitude")]
        public string MaiorLongitude { get; set; }

        [JsonProperty(PropertyName = "menorlatitude")]
        public string MenorLatitude { get; set; }

        [JsonProperty(PropertyName = "menorlongitude")]
        public string MenorLongitude { get; set; }

        [JsonProperty(PropertyName = "nomepropriedade")]
        public string NomeProprietario { get; set; }

        [JsonProperty(PropertyName = "responsavelpropriedade")]
        public string ResponsavelPropriedade { get; set; }

        /// <summary>
        /// A double, so it reads as 0 when the JSON omits it.
        /// </summary>
        [JsonProperty(PropertyName = "tamanhopropriedade")]
        public double TamanhoPropriedade { get; set; }

        [JsonProperty(PropertyName = "telefonepropriedade")]
        public string TelefonePropriedade { get; set; }

        [JsonProperty(PropertyName = "cnpjpropriedade")]
        public string CnpjPropriedade { get; set; }

        /// <summary>
        /// Nested objects are null when the JSON omits them or sends null.
        /// </summary>
        [JsonProperty(PropertyName = "cidade")]
        public Cidade Cidade { get; set; }

        [JsonProperty(PropertyName = "cooperativa")]
        public Cooperativa Cooperativa { get; set; }

    }
}
