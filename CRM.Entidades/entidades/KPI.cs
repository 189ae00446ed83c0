using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("KPI")]
    public class KPI : SyncEntity
    {
        [Key] [Column("IDKPI")]
        public long IDKPI { get; set; }
        [Column("IDCATEGORIAABAS")]
        public CategoriaWidgetAbas IDCategoriaAbas { get; set; }
        [Column("IDCONFIGURADORDEWIDGETSKPI")]
        public long? IDConfiguradorDeWidgetsKPI { get; set; }
        [Column("IDKPIPK")]
        public long IDKPIPK { get; set; }
        [Column("TEMPLATE")]
        public CRM.Entidades.enums.TemplateKPI Template { get; set; }
        [NotMapped]
        public string Titulo { get; set; }
    }
}
