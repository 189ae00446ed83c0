using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCANALISALOG")]
    public class DCAnalisaLog : ISQLiteEntity
    {
        [Key] [Column("IDDCANALISALOG")]
        public long Iddcanalisalog { get; set; }
        [Column("ID")]
        public long? Id { get; set; }
        [Column("IDTABLE")]
        public long? IdTable { get; set; }
        [Column("SYNCID")]
        public string SyncID { get; set; }
        [Column("TABLENAME")]
        public string TableName { get; set; }
    }
}
