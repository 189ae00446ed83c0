using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADOLOG")]
    public class UsuarioContratadoLog : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADOLOG")]
        public long IDUsuarioContratadoLog { get; set; }
    }
}
