using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGACAOPARCEIROEMAIL")]
    public class CampanhaMarketingAcaoParceiroEmail : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGACAOPARCEIROEMAIL")]
        public long IDCampanhaMarketingAcaoParceiroEmail { get; set; }
        [Column("IDCAMPANHAMARKETINGPARCEIRO")]
        public long? IDCampanhaMarketingParceiro { get; set; }
        [Column("IDSERVICEEMAIL")]
        public long? IDServiceEmail { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long? IDUsuarioCadastro { get; set; }
    }
}
