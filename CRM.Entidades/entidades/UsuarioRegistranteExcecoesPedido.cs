using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOREGISTRANTEEXCECOESPEDIDO")]
    public class UsuarioRegistranteExcecoesPedido : SyncEntity
    {
        [Key] [Column("IDUSUARIOREGISTRANTEEXCECOESPEDIDO")]
        public long IDUsuarioRegistranteExcecoesPedido { get; set; }
        [Column("IDREGISTRANTE")]
        public long? IDRegistrante { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
