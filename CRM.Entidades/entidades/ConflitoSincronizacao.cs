using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFLITOSINCRONIZACAO")]
    public class ConflitoSincronizacao : SyncEntity
    {
        [Key] [Column("IDCONFLITOSINCRONIZACAO")]
        public long IdConflitoSincronizacao { get; set; }
        [Column("EVENTDATE")]
        public DateTime EventDate { get; set; }
        [Column("OLDSTATE")]
        public string OldState { get; set; }
        [Column("SYNCID")]
        public long SyncId { get; set; }
        [Column("TABLENAME")]
        public string TableName { get; set; }
        [Column("TIPO")]
        public TipoConflito Tipo { get; set; }
    }
}
