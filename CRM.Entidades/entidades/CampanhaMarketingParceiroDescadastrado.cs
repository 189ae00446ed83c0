using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGPARCEIRODESCADASTRADO")]
    public class CampanhaMarketingParceiroDescadastrado : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGPARCEIRODESCADASTRADO")]
        public long IDCampanhaMarketingParceiroDescadastrado { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
    }
}
