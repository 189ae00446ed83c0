using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ORIGINACAO")]
    public class Originacao : SyncEntity
    {
        [Key] [Column("IDORIGINACAO")]
        public long IDOriginacao { get; set; }
        [Column("IDPLANODEINSUMO")]
        public long? IDPlanoDeInsumo { get; set; }
        [Column("IDSILO")]
        public long? IDSilo { get; set; }
        [Column("PERCENTUALAENTREGAR")]
        public decimal? PercentualaEntregar { get; set; }
        [Column("QUANTIDADEAENTREGAR")]
        public decimal? QuantidadeaEntregar { get; set; }
    }
}
