using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOEMPRESA")]
    public class Usuarioempresa : SyncEntity
    {
        [Key] [Column("IDUSUARIOEMPRESA")]
        public long IDUsuarioempresa { get; set; }
    }
}
