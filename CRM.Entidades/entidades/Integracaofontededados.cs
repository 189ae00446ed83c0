using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INTEGRACAOFONTEDEDADOS")]
    public class Integracaofontededados : SyncEntity
    {
        [Key] [Column("IDINTEGRACAOFONTEDEDADOS")]
        public long IDIntegracaofontededados { get; set; }
        [Column("TIPO")]
        public int? Tipo { get; set; }
    }
}
