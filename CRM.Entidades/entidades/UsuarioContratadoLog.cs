using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOCONTRATADOLOG")]
    public class UsuarioContratadoLog : SyncEntity
    {
        [Key] [Column("IDUSUARIOCONTRATADOLOG")]
        public long IDUsuarioContratadoLog { get; set; }
        [Column("DECRIPTADO")]
        public string Decriptado { get; set; }
    }
}
