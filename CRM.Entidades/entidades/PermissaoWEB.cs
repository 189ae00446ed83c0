using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PERMISSAOWEB")]
    public class PermissaoWEB : SyncEntity
    {
        [Key] [Column("IDPERMISSAOWEB")]
        public long IDPermissaoWEB { get; set; }
        [Column("IDITEMMENUWEB")]
        public long? IDItemMenuWeb { get; set; }
        [Column("IDPERFILACESSOWEB")]
        public long? IDPerfilAcessoWEB { get; set; }
    }
}
