using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADO")]
    public class UsuarioContratado : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADO")]
        public long IDUsuarioContratado { get; set; }
        [NotMapped]
        public List<UsuarioContratadoUsuarioCRM> UsuarioContratadoUsuarioCRMList { get; set; }
    }
}
