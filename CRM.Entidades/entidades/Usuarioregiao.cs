using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOREGIAO")]
    public class Usuarioregiao : SyncEntity
    {
        [Key] [Column("IDUSUARIOREGIAO")]
        public long IDUsuarioregiao { get; set; }
    }
}
