using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("DCDATABASELOG")]
    public class DCDatabaseLog : SyncEntity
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
