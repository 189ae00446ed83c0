using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS")]
    public class ConfiguradorCampoDemonstrativoCamposObrigatorios : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSOBRIGATORIOS")]
        public long IDConfiguradorCampoDemonstrativoCamposObrigatorios { get; set; }
        [Column("IDCAMPOOBRIGATORIO")]
        public ConfiguradorCampoDemonstrativoCamposObrigatoriosEnum IDCampoObrigatorio { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
    }
}
