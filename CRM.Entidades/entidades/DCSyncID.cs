using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DCSYNCID")]
    public class DCSyncID : SyncEntity
    {
        [Key] [Column("IDDCSYNCID")]
        public long IDDCSyncID { get; set; }
        [Column("SYNCID")]
        public long? SyncID { get; set; }
    }
}
