using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A user's place in the user hierarchy: the bounds of the domain the user's subordinates lie in (UsuarioDAO's hierarchy queries).</summary>
    [Table("USUARIOHIERARQUIA")]
    public class UsuarioHierarquia : SyncEntity
    {
        [Key] [Column("IDUSUARIOHIERARQUIA")]
        public long IDUsuarioHierarquia { get; set; }
        [Column("FINALDOMINIO", TypeName = "NUMERIC")]
        public decimal? FinalDominio { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDUSUARIOHIERARQUIASUPERIOR")]
        public long? IDUsuarioHierarquiaSuperior { get; set; }
        [Column("INICIODOMINIO", TypeName = "NUMERIC")]
        public decimal? InicioDominio { get; set; }
    }
}
