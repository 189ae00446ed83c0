using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Sync bookkeeping of one local table (kept in the client database, not synced itself).
    /// </summary>
    [Table("CONTROLESINCRONIZACAO")]
    public class ControleSincronizacao : ISQLiteEntity
    {
        [Key] [Column("TABLE_NAME")]
        public string TableName { get; set; }
        [Column("LAST_DELETE")]
        public DateTime? LastDelete { get; set; }
        [Column("LASTSYNC")]
        public DateTime? LastSync { get; set; }
        [Column("LOCAL_SYNCED")]
        public bool LocalSynced { get; set; }
        [Column("LOCAL_TIMESTAMP")]
        public DateTime LocalTimestamp { get; set; }
    }
}
