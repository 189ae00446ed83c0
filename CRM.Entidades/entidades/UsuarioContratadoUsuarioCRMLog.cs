using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADOUSUARIOCRMLOG")]
    public class UsuarioContratadoUsuarioCRMLog : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADOUSUARIOCRMLOG")]
        public long IDUsuarioContratadoUsuarioCRMLog { get; set; }
    }
}
