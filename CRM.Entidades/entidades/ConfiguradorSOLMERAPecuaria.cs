using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAPECUARIA")]
    public class ConfiguradorSOLMERAPecuaria : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAPECUARIA")]
        public long IDConfiguradorSOLMERAPecuaria { get; set; }
        [Column("NOMENCLATURASOLMERAPECUARIA")]
        public string NomenclaturaSOLMERAPecuaria { get; set; }
    }
}
