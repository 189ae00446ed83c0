using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGACAO")]
    public class CampanhaMarketingAcao : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGACAO")]
        public long IDCampanhaMarketingAcao { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDCAMPANHAMARKETING")]
        public long? IDCampanhaMarketing { get; set; }
        [Column("SITUACAO")]
        public int? Situacao { get; set; }
        [Column("TIPOACAOCAMPANHA")]
        public int? Tipoacaocampanha { get; set; }
    }
}
