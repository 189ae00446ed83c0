using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLMERAASSISTENCIATECNICAATIVIDADESEMAIL")]
    public class ConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLMERAASSISTENCIATECNICAATIVIDADESEMAIL")]
        public long IDConfiguradorSOLMERAAssistenciaTecnicaAtividadesEmail { get; set; }
    }
}
