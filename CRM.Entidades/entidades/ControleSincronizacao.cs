using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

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
        [Column("TABLENAME")]
        public string TableName { get; set; }
    }
}
