/*
 * Maps a logbook entry from JSON. The related safra and propriedade come as flattened id/name
 * pairs, not nested objects. Two attachment strings each carry their own content type, and the
 * evaluation date arrives as text with a parsed view beside it.
 */
using Newtonsoft.Json;
using System;

namespace CRM.Integracao.TorlaRen.Models
{
    public class DiarioDeBordo
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        /// <summary>
        /// SafraId and PropriedadeId are plain longs, so they read as 0 when the JSON leaves them
        /// out.
        /// </summary>
        [JsonProperty(PropertyName = "safra_id")]
        public long SafraId { get; set; }

        [JsonProperty(PropertyName = "safra_nomesafra")]
        public string SafraNomeSafra { get; set; }

        [JsonProperty(PropertyName = "dataavaliacao")]
        public string DataAvaliacao { get; set; }
        /// <summary>
        /// Parsed on every read and never cached, using the current culture; it throws if
        /// DataAvaliacao is null or not a recognisable date, so guard reads on records that may
        /// lack one.
        /// </summary>
        public DateTime DataAvaliacaoData { get => DateTime.Parse(DataAvaliacao); }

        [JsonProperty(PropertyName = "propriedade_id")]
        public long PropriedadeId { get; set; }

        [JsonProperty(PropertyName = "propriedade_nomepropriedade")]
        public string PropriedadeNomePropriedade { get; set; }

        [JsonProperty(PropertyName = "usuario")]
        public string Usuario { get; set; }

        [JsonProperty(PropertyName = "tipoincidencia")]
        public string TipoIncidencia { get; set; }


        [JsonProperty(PropertyName = "arquivodiario")]
        public string ArquivoDiario { get; set; }


        [JsonProperty(PropertyName = "arquivodiarioContentType")]
        public string ArquivoDiarioContentType { get; set; }


        [JsonProperty(PropertyName = "arquivoobservacoes")]
        public string ArquivoObservacoes { get; set; }


        [JsonProperty(PropertyName = "arquivoobservacoesContentType")]
        public string ArquivoObservacoesContentType { get; set; }



    }
}
