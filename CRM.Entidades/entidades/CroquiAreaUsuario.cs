using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CROQUIAREAUSUARIO")]
    public class CroquiAreaUsuario : SyncEntity
    {
        [Key] [Column("IDCROQUIAREAUSUARIO")]
        public long IDCroquiAreaUsuario { get; set; }
        [Column("IDCROQUIAREA")]
        public long? IDCroquiArea { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
