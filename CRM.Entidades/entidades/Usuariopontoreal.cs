using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOPONTOREAL")]
    public class Usuariopontoreal : SyncEntity
    {
        [Key] [Column("IDUSUARIOPONTOREAL")]
        public long IDUsuariopontoreal { get; set; }
    }
}
