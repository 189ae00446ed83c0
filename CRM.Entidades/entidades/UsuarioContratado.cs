using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADO")]
    public class UsuarioContratado : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADO")]
        public long IDUsuarioContratado { get; set; }
        [NotMapped]
        public List<object> UsuarioContratadoUsuarioCRMList { get; set; }
    }
}
