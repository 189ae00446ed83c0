using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHAMARKETINGOBJETIVO")]
    public class CampanhaMarketingObjetivo : SyncEntity
    {
        [Key] [Column("IDCAMPANHAMARKETINGOBJETIVO")]
        public long IDCampanhaMarketingObjetivo { get; set; }
        [Column("IDCAMPANHAMARKETING")]
        public long? IDCampanhaMarketing { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("OBJETIVOSCAMPANHA")]
        public decimal ObjetivosCampanha { get; set; }
        [Column("OBJETIVOSCAMPANHADESCRICAO")]
        public string ObjetivosCampanhaDescricao { get; set; }
        [Column("TIPOOBJETIVOCAMPANHA")]
        public int TipoObjetivoCampanha { get; set; }
        [Column("TIPOOBJETIVOCAMPANHADESCRICAO")]
        public string TipoObjetivoCampanhaDescricao { get; set; }
    }
}
