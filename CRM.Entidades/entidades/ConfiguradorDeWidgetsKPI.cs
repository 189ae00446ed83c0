using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORDEWIDGETSKPI")]
    public class ConfiguradorDeWidgetsKPI : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORDEWIDGETSKPI")]
        public long IDConfiguradorDeWidgetsKPI { get; set; }
        [Column("IDCATEGORIA")]
        public long? IDCategoria { get; set; }
        [Column("IDCONFIGURADORDEWIDGETS")]
        public long? IDConfiguradorDeWidgets { get; set; }
    }
}
