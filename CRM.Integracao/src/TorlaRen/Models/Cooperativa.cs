/*
 * Maps a cooperative record from JSON: name, CNPJ, contact fields of the responsible person and a
 * logo with its content type. Every field is taken as received, and nothing is validated or
 * normalised.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Cooperativa
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "nome")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "nomeresponsavel")]
        public string NomeResponsavel { get; set; }

        [JsonProperty(PropertyName = "cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty(PropertyName = "emailresponsavel")]
        public string EmailResponsavel { get; set; }

        [JsonProperty(PropertyName = "telefoneresponsavel")]
        public string TelefoneResponsavel { get; set; }

        /// <summary>
        /// The logo string is not decoded here; LogoTipoContentType travels with it so consumers
        /// know how to treat it.
        /// </summary>
        [JsonProperty(PropertyName = "logotipo")]
        public string LogoTipo { get; set; }

        [JsonProperty(PropertyName = "logotipoContentType")]
        public string LogoTipoContentType { get; set; }


    }
}
