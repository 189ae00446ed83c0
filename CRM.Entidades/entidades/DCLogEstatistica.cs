using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCLOGESTATISTICA")]
    public class DCLogEstatistica : ISQLiteEntity
    {
        [Key] [Column("IDDCLOGESTATISTICA")]
        public long iddclogestatistica { get; set; }
        [Column("DATAHORAFIM")]
        public DateTime DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime DataHoraInicio { get; set; }
        [Column("TIPOESTATISTICA")]
        public string tipoestatistica { get; set; }
    }
}
