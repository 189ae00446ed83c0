using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS")]
    public class ConfiguradorCampoDesmonstrativoCamposAdicionais : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODESMONSTRATIVOCAMPOSADICIONAIS")]
        public long IDConfiguradorCampoDesmonstrativoCamposAdicionais { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
    }
}
