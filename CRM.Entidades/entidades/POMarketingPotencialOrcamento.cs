using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGPOTENCIALORCAMENTO")]
    public class POMarketingPotencialOrcamento : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGPOTENCIALORCAMENTO")]
        public long IDPOMarketingPotencialOrcamento { get; set; }
        [Column("IDPOMARKETINGGERAL")]
        public long? IDPOMarketingGeral { get; set; }
        [Column("POMPO")]
        public string Pompo { get; set; }
    }
}
