using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGGERAL")]
    public class POMarketingGeral : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGGERAL")]
        public long IDPOMarketingGeral { get; set; }
        [Column("IDPOMARKETINGVERSAO")]
        public long? IDPOMarketingVersao { get; set; }
    }
}
