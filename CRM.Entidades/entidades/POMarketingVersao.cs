using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGVERSAO")]
    public class POMarketingVersao : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGVERSAO")]
        public long IDPOMarketingVersao { get; set; }
        [Column("IDPOMARKETING")]
        public long? IDPOMarketing { get; set; }
        [Column("NUMEROVERSAO")]
        public string Numeroversao { get; set; }
    }
}
