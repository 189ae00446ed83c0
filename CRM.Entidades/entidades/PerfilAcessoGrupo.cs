using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PERFILACESSOGRUPO")]
    public class PerfilAcessoGrupo : SyncEntity
    {
        [Key] [Column("IDPERFILACESSOGRUPO")]
        public long IDPerfilAcessoGrupo { get; set; }
        [Column("IDPERFILACESSO")]
        public long? IDPerfilAcesso { get; set; }
    }
}
