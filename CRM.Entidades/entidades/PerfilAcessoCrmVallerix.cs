using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PERFILACESSOCRMVALLERIX")]
    public class PerfilAcessoCrmVallerix : SyncEntity
    {
        [Key] [Column("IDPERFILACESSOCRMVALLERIX")]
        public long IDPerfilAcessoCrmVallerix { get; set; }
    }
}
