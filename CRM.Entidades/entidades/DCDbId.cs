using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("DCDBID")]
    public class DCDbId : SyncEntity
    {
        [Key] [Column("IDDCDBID")]
        public long IDDCDbId { get; set; }
        [Column("DBID")]
        public int DbId { get; set; }
        [Column("IDUSUARIO")]
        public long IdUsuario { get; set; }
        [Column("INICIOULTIMATRANSMISSAO")]
        public DateTime InicioUltimaTransmissao { get; set; }
        [Column("TRANSMISAOFINALIZADA")]
        public bool? TransmisaoFinalizada { get; set; }
    }
}
