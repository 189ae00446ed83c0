using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("USUARIOAREADENEGOCIO")]
    public class Usuarioareadenegocio : SyncEntity
    {
        [Key] [Column("IDUSUARIOAREADENEGOCIO")]
        public long IDUsuarioareadenegocio { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("UAN")]
        public string Uan { get; set; }
        [Column("IDAREADENEGOCIO")]
        public long idareadenegocio { get; set; }
    }
}
