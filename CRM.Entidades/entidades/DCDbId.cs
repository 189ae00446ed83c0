using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>
    /// This device's database id from the server and its transfer times (client database only, not synced).
    /// </summary>
    [Table("DCDBID")]
    public class DCDbId : ISQLiteEntity
    {
        [Key] [Column("IDDCDBID")]
        public long IDDCDbId { get; set; }
        [Column("DBID")]
        public long DbId { get; set; }
        [Column("FIMULTIMATRANSMISSAO")]
        public DateTime? FimUltimaTransmissao { get; set; }
        [Column("FIMULTIMATRANSMISSAOBASE")]
        public DateTime? Fimultimatransmissaobase { get; set; }
        [Column("IDUSUARIO")]
        public long IdUsuario { get; set; }
        [Column("INICIOULTIMATRANSMISSAO")]
        [SqliteDefault("datetime('now','localtime')")]
        public DateTime InicioUltimaTransmissao { get; set; }
        [Column("LASTCLIENTLOG")]
        public long? Lastclientlog { get; set; }
        [Column("LASTSERVERLOG")]
        public long? Lastserverlog { get; set; }
        [Column("TRANSMISAOFINALIZADA")]
        public bool? TransmisaoFinalizada { get; set; }
    }
}
