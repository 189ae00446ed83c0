using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAASSISTENCIATECNICAATIVIDADESEMAIL")]
    public class ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAASSISTENCIATECNICAATIVIDADESEMAIL")]
        public long IDConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail { get; set; }
    }
}
