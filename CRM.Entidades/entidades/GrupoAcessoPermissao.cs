using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRUPOACESSOPERMISSAO")]
    public class GrupoAcessoPermissao : SyncEntity
    {
        [Key] [Column("IDGRUPOACESSOPERMISSAO")]
        public long IDGrupoAcessoPermissao { get; set; }
        [Column("IDGRUPOACESSO")]
        public long? IDGrupoAcesso { get; set; }
        [Column("IDITEMMENUWEB")]
        public long? IDItemMenuWeb { get; set; }
    }
}
