using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGCULTURA")]
    public class POMarketingCultura : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGCULTURA")]
        public long IDPOMarketingCultura { get; set; }
        [Column("IDPOMARKETINGGERAL")]
        public long? IDPOMarketingGeral { get; set; }
    }
}
