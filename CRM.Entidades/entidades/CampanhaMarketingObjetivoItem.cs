using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGOBJETIVOITEM")]
    public class CampanhaMarketingObjetivoItem : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGOBJETIVOITEM")]
        public long IDCampanhaMarketingObjetivoItem { get; set; }
        [Column("IDCAMPANHAMARKETINGOBJETIVO")]
        public long? IDCampanhaMarketingObjetivo { get; set; }
    }
}
