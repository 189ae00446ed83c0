using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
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
        public ObjetivoCampanhaMarketing ObjetivosCampanha { get; set; }
        [NotMapped]
        public string ObjetivosCampanhaDescricao { get; set; }
        [Column("TIPOOBJETIVOCAMPANHA")]
        public TipoObjetivoCampanha TipoObjetivoCampanha { get; set; }
        [NotMapped]
        public string TipoObjetivoCampanhaDescricao { get; set; }
    }
}
