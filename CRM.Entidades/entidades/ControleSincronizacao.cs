using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONTROLESINCRONIZACAO")]
    public class ControleSincronizacao : SyncEntity
    {
        [Key] [Column("IDCONTROLESINCRONIZACAO")]
        public long IDControleSincronizacao { get; set; }
        [Column("LASTDELETE")]
        public DateTime? LastDelete { get; set; }
        [Column("LASTSYNC")]
        public DateTime? LastSync { get; set; }
        [Column("LOCALSYNCED")]
        public bool LocalSynced { get; set; }
        [Column("LOCALTIMESTAMP")]
        public DateTime LocalTimestamp { get; set; }
        [Column("LOCAL_SYNCED")]
        public string Local_synced { get; set; }
        [NotMapped]
        public string TableName { get; set; }
        [Column("TABLE_NAME")]
        public string Table_Name { get; set; }
    }
}
