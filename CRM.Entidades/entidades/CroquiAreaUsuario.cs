using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREAUSUARIO")]
    public class CroquiAreaUsuario : SyncEntity
    {
        [Key] [Column("IDCROQUIAREAUSUARIO")]
        public long IDCroquiAreaUsuario { get; set; }
    }
}
