using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO")]
    public class ConfiguradorCampoDemonstrativoAvaliacaoItensProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENSPRODUTO")]
        public long IDConfiguradorCampoDemonstrativoAvaliacaoItensProduto { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVOAVALIACAOITENS")]
        public long? IDConfiguradorCampoDemonstrativoAvaliacaoItens { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("QUANTIDADEDEAVALIACOES")]
        public decimal? Quantidadedeavaliacoes { get; set; }
    }
}
