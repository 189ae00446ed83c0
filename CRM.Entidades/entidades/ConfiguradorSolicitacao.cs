using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSOLICITACAO")]
    public class ConfiguradorSolicitacao : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSOLICITACAO")]
        public long IDConfiguradorSolicitacao { get; set; }
    }
}
