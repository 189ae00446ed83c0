using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("REGIAOTECNICO")]
    public class Regiaotecnico : SyncEntity
    {
        [Key] [Column("IDREGIAOTECNICO")]
        public long IDRegiaotecnico { get; set; }
    }
}
