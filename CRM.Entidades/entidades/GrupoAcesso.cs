using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRUPOACESSO")]
    public class GrupoAcesso : SyncEntity
    {
        [Key] [Column("IDGRUPOACESSO")]
        public long IDGrupoAcesso { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("TIPOPERFIL")]
        public int TipoPerfil { get; set; }
    }
}
