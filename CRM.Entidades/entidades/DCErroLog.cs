using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCERROLOG")]
    public class DCErroLog : ISQLiteEntity
    {
        [Key] [Column("IDDCERROLOG")]
        public long IDDCErroLog { get; set; }
        [Column("DADO")]
        public string Dado { get; set; }
        [Column("DATA")]
        public DateTime? Data { get; set; }
        [Column("DBID")]
        public string DbId { get; set; }
        [Column("ERRO")]
        public string Erro { get; set; }
        [Column("SYNCID")]
        public string SyncID { get; set; }
    }
}
