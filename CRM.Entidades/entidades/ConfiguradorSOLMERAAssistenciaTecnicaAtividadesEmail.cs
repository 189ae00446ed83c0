using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORRTRASSISTENCIATECNICAATIVIDADESEMAIL")]
    public class ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORRTRASSISTENCIATECNICAATIVIDADESEMAIL")]
        public long IDConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail { get; set; }
    }
}
