/*
 * Maps a map record from JSON. Related safra, propriedade, cultura and atributo entries arrive
 * flattened into ids and names, and the centre coordinates and date stay as strings. The map's
 * CSV, shapefile and WKT images are fetched through separate endpoints, keyed by Id.
 */
using Newtonsoft.Json;
using System;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Mapa
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "nomemapa")]
        public string Nome { get; set; }

        [JsonProperty(PropertyName = "data")]
        public string Data { get; set; }
        /// <summary>
        /// Parsed on each read with the current culture and not cached; a null or unparseable Data
        /// makes this getter throw.
        /// </summary>
        public DateTime DataData { get => DateTime.Parse(Data); }

        [JsonProperty(PropertyName = "cultura_nomecultura")]
        public string CulturaNomecultura { get; set; }

        [JsonProperty(PropertyName = "areaafetada")]
        public string AreaAfetada { get; set; }

        /// <summary>
        /// Nullable, so a missing or null atributo_id gives null; the other long ids read as 0 when
        /// missing and fail deserialization on an explicit JSON null.
        /// </summary>
        [JsonProperty(PropertyName = "atributo_id")]
        public long? AtributoId { get; set; }

        [JsonProperty(PropertyName = "propriedade_id")]
        public long PropriedadeId { get; set; }

        [JsonProperty(PropertyName = "cultura_id")]
        public long CulturaId { get; set; }


        [JsonProperty(PropertyName = "tipoimagem")]
        public string TipoImagem { get; set; }

        /// <summary>
        /// Centre coordinates stay strings as received; parse them before doing any arithmetic.
        /// </summary>
        [JsonProperty(PropertyName = "longitudecentro")]
        public string LongitudeCentro { get; set; }

        [JsonProperty(PropertyName = "latitudecentro")]
        public string LatitudeCentro { get; set; }

        [JsonProperty(PropertyName = "atributo_nomeatributo")]
        public string NomeAtributo { get; set; }

        [JsonProperty(PropertyName = "safra_id")]
        public long SafraId { get; set; }

        [JsonProperty(PropertyName = "safra_nomesafra")]
        public string NomeSafra { get; set; }

        [JsonProperty(PropertyName = "tipomapa")]
        public string TipoMapa { get; set; }

        [JsonProperty(PropertyName = "propriedade_nomepropriedade")]
        public string NomePropriedade { get; set; }





    }
}
