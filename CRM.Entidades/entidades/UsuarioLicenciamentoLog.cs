using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOLICENCIAMENTOLOG")]
    public class UsuarioLicenciamentoLog : SyncEntity
    {
        [Key] [Column("IDUSUARIOLICENCIAMENTOLOG")]
        public long IDUsuarioLicenciamentoLog { get; set; }
        [Column("DECRIPTADO")]
        public string Decriptado { get; set; }
    }
}
