using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFEMAILORDEMCARREGAMENTO")]
    public class ConfEmailOrdemCarregamento : SyncEntity
    {
        [Key] [Column("IDCONFEMAILORDEMCARREGAMENTO")]
        public long IDConfEmailOrdemCarregamento { get; set; }
    }
}
