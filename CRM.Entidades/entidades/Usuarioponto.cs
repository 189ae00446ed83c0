using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOPONTO")]
    public class Usuarioponto : SyncEntity
    {
        [Key] [Column("IDUSUARIOPONTO")]
        public long IDUsuarioponto { get; set; }
    }
}
