using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOREGISTRANTEEXCECOESTABELA")]
    public class UsuarioRegistranteExcecoesTabela : SyncEntity
    {
        [Key] [Column("IDUSUARIOREGISTRANTEEXCECOESTABELA")]
        public long IDUsuarioRegistranteExcecoesTabela { get; set; }
        [Column("IDREGISTRANTE")]
        public long IDRegistrante { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
    }
}
