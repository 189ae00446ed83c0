using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGBLOQUEIOETAPA")]
    public class POMarketingBloqueioEtapa : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGBLOQUEIOETAPA")]
        public long IDPOMarketingBloqueioEtapa { get; set; }
        [Column("IDPOMARKETINGBLOQUEIO")]
        public long? IDPOMarketingBloqueio { get; set; }
    }
}
