using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADOUSUARIOCRM")]
    public class UsuarioContratadoUsuarioCRM : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADOUSUARIOCRM")]
        public long IDUsuarioContratadoUsuarioCRM { get; set; }
        [NotMapped]
        public long IDUsuario { get; set; }
        [Column("IDUSUARIOCONTRATADO")]
        public long? IDUsuarioContratado { get; set; }
    }
}
