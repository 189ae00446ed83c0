using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMBALAGEM")]
    public class Embalagem : SyncEntity
    {
        [Key] [Column("IDEMBALAGEM")]
        public long IDEmbalagem { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public bool Checked { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        /// <summary>Discount per kilogram that the packaging gives on a quotation item.</summary>
        [NotMapped]
        public decimal? Desconto { get; set; }

        public override string ToString() => Descricao;
    }
}
