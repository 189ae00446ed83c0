using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCAMPODEMONSTRATIVOCAMPOSEDITAVEIS")]
    public class ConfiguradorCampoDemonstrativoCamposEditaveis : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCAMPODEMONSTRATIVOCAMPOSEDITAVEIS")]
        public long IDConfiguradorCampoDemonstrativoCamposEditaveis { get; set; }
        [Column("CAMPOEDITAVEL")]
        public ConfiguradorCampoDemonstrativoCampoEditavelEnum CampoEditavel { get; set; }
        [Column("IDCONFIGURADORCAMPODEMONSTRATIVO")]
        public long? IDConfiguradorCampoDemonstrativo { get; set; }
    }
}
