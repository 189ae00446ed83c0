using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO")]
    public class ConfiguradorPainelAtendimentosStatusDeAtraso : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPAINELATENDIMENTOSSTATUSDEATRASO")]
        public long IDConfiguradorPainelAtendimentosStatusDeAtraso { get; set; }
        [Column("IDCONFIGURADORPAINELATENDIMENTOS")]
        public long? IDConfiguradorPainelAtendimentos { get; set; }
    }
}
