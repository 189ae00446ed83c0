using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOPONTOREAL")]
    public class Usuariopontoreal : SyncEntity
    {
        [Key] [Column("IDUSUARIOPONTOREAL")]
        public long IDUsuariopontoreal { get; set; }
        [Column("DATAHORA")]
        public DateTime? DataHora { get; set; }
        [Column("UP")]
        public string Up { get; set; }
    }
}
