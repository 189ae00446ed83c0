using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCDATABASELOG")]
    public class DCDatabaseLog : ISQLiteEntity
    {
        [Key] [Column("IDDCDATABASELOG")]
        public long IDDCDatabaseLog { get; set; }
        [Column("DBID")]
        public decimal DbID { get; set; }
        [Column("LOG")]
        public byte[] Log { get; set; }
        [Column("SYNCID")]
        public long SyncID { get; set; }
    }
}
