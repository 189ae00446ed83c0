using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("SILO")]
    public class Silo : SyncEntity
    {
        [Key] [Column("IDSILO")]
        public long idsilo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [NotMapped]
        public string Local { get; set; }
        [NotMapped]
        public string Silo_Local { get; set; }
        [Column("IDLOCAL")]
        public long idlocal { get; set; }
    }
}
