using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORMAPACOLHEITA")]
    public class ConfiguradorMapaColheita : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORMAPACOLHEITA")]
        public long IDConfiguradorMapaColheita { get; set; }
    }
}
