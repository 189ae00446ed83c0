using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// Local sync and log bookkeeping (client database only, not synced).
    /// </summary>
    [Table("DCLOGSTATE")]
    public class DCLogstate : ISQLiteEntity
    {
        [Key] [Column("IDDCLOGSTATE")]
        public long IDDCLogstate { get; set; }
        [Column("BYTESTRANSMITIDOS")]
        public decimal? Bytestransmitidos { get; set; }
        [Column("DATAHORAFIM")]
        public DateTime? DataHoraFim { get; set; }
        [Column("DATAHORAINICIO")]
        public DateTime? DataHoraInicio { get; set; }
        [Column("DBID")]
        public long? DbId { get; set; }
        [Column("ID")]
        public long? Id { get; set; }
        [Column("LOGCLIENT")]
        public string Logclient { get; set; }
        [Column("TIPOSINCRONIZACAO")]
        public int? TipoSincronizacao { get; set; }
        [Column("VERSAOSINCRONIZADOR")]
        public int? VersaoSincronizador { get; set; }
    }
}
