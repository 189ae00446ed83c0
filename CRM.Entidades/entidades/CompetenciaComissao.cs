using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COMPETENCIACOMISSAO")]
    public class CompetenciaComissao : SyncEntity
    {
        [Key] [Column("IDCOMPETENCIACOMISSAO")]
        public long IDCompetenciaComissao { get; set; }
        [NotMapped]
        public decimal Codigo { get; set; }
        [NotMapped]
        public long IDFilial { get; set; }
        [NotMapped]
        public long IDGrupoEmpresarial { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
