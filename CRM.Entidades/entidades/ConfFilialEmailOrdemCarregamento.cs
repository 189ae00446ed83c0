using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFFILIALEMAILORDEMCARREGAMENTO")]
    public class ConfFilialEmailOrdemCarregamento : SyncEntity
    {
        [Key] [Column("IDCONFFILIALEMAILORDEMCARREGAMENTO")]
        public long IDConfFilialEmailOrdemCarregamento { get; set; }
        [Column("IDCONFEMAILORDEMCARREGAMENTO")]
        public long? IDConfEmailOrdemCarregamento { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
    }
}
