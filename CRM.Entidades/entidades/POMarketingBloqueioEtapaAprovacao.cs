using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGBLOQUEIOETAPAAPROVACAO")]
    public class POMarketingBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGBLOQUEIOETAPAAPROVACAO")]
        public long IDPOMarketingBloqueioEtapaAprovacao { get; set; }
        [Column("IDPOMARKETINGBLOQUEIOETAPA")]
        public long? IDPOMarketingBloqueioEtapa { get; set; }
    }
}
