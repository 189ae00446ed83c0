using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("EMAILFERTILIZANTES")]
    public class EmailFertilizantes : SyncEntity
    {
        [Key] [Column("IDEMAILFERTILIZANTES")]
        public long IDEmailFertilizantes { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
    }
}
