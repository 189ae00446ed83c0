using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGPARCEIROS")]
    public class CampanhaMarketingParceiros : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGPARCEIROS")]
        public long IDCampanhaMarketingParceiros { get; set; }
        [Column("IDCAMPANHAMARKETING")]
        public long? IDCampanhaMarketing { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
    }
}
