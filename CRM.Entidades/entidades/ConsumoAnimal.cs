using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>Feed consumption of a breed (the dairy herd history joins it by breed, RebanhoLeiteiroHistoricoDAO).</summary>
    [Table("CONSUMOANIMAL")]
    public class ConsumoAnimal : SyncEntity
    {
        [Key] [Column("IDCONSUMOANIMAL")]
        public long IDConsumoAnimal { get; set; }
        [Column("IDRACA")]
        public long? IDRaca { get; set; }
    }
}
