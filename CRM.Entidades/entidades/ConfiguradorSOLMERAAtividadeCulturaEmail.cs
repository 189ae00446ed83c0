using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAATIVIDADECULTURAEMAIL")]
    public class ConfiguradorSOLMERAAtividadeCulturaEmail : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAATIVIDADECULTURAEMAIL")]
        public long IDConfiguradorSOLMERAAtividadeCulturaEmail { get; set; }
    }
}
