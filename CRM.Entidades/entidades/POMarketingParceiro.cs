using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPARCEIRO")]
    public class POMarketingParceiro : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPARCEIRO")]
        public long IDPOMarketingParceiro { get; set; }
        [Column("IDPOMARKETINGGERAL")]
        public long? IDPOMarketingGeral { get; set; }
    }
}
