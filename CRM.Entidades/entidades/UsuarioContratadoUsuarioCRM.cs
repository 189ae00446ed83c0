using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADOUSUARIOCRM")]
    public class UsuarioContratadoUsuarioCRM : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADOUSUARIOCRM")]
        public long IDUsuarioContratadoUsuarioCRM { get; set; }
    }
}
