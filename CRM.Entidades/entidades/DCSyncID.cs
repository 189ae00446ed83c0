using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCSYNCID")]
    public class DCSyncID : ISQLiteEntity
    {
        [Key] [Column("IDDCSYNCID")]
        public long IDDCSyncID { get; set; }
        [Column("SYNCID")]
        public long? SyncID { get; set; }
    }
}
