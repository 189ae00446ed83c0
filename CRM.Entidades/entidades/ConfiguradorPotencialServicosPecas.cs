using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPOTENCIALSERVICOSPECAS")]
    public class ConfiguradorPotencialServicosPecas : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPOTENCIALSERVICOSPECAS")]
        public long IDConfiguradorPotencialServicosPecas { get; set; }
    }
}
