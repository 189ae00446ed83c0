using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADOUSUARIOCRMLOG")]
    public class UsuarioContratadoUsuarioCRMLog : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADOUSUARIOCRMLOG")]
        public long IDUsuarioContratadoUsuarioCRMLog { get; set; }
    }
}
