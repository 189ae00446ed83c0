using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FATURAMENTOMENSAL")]
    public class Faturamentomensal : SyncEntity
    {
        [Key] [Column("IDFATURAMENTOMENSAL")]
        public long IDFaturamentomensal { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("QUANTIDADEFATURADA")]
        public decimal? QuantidadeFaturada { get; set; }
        [Column("QUANTIDADECANCELADA")]
        public decimal? Quantidadecancelada { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
