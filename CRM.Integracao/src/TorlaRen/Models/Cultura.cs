/*
 * Maps a crop record from JSON: its name, an image string with its content type, and three
 * productivity figures.
 */
using Newtonsoft.Json;

namespace CRM.Integracao.TorlaRen.Models
{
    public class Cultura
    {
        [JsonProperty(PropertyName = "id")]
        public long Id { get; set; }

        [JsonProperty(PropertyName = "imagemcultura")]
        public string ImagemCultura { get; set; }

        [JsonProperty(PropertyName = "imagemculturaContentType")]
        public string ImagemCulturaContentType { get; set; }

        [JsonProperty(PropertyName = "nomecultura")]
        public string Nome { get; set; }

        /// <summary>
        /// The three productivity doubles become 0 when the JSON omits them, since double is not
        /// nullable; nothing checks that minimum, average and maximum are in order.
        /// </summary>
        [JsonProperty(PropertyName = "produtividademaxima")]
        public double ProdutividadeMaxima { get; set; }

        [JsonProperty(PropertyName = "produtividademedia")]
        public double ProdutividadeMedia { get; set; }

        [JsonProperty(PropertyName = "produtividademinima")]
        public double ProdutividadeMinima { get; set; }




    }
}
