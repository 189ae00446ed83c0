using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("AGENCIA")]
    public class Agencia : SyncEntity
    {
        [Key] [Column("IDAGENCIA")]
        public long IDAgencia { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDBANCOCOOPERATIVA")]
        public long? IDBancoCooperativa { get; set; }
        public override string ToString() => Descricao;
    }
}
