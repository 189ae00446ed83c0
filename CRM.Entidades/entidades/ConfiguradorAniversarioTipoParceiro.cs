using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORANIVERSARIOTIPOPARCEIRO")]
    public class ConfiguradorAniversarioTipoParceiro : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORANIVERSARIOTIPOPARCEIRO")]
        public long IDConfiguradorAniversarioTipoParceiro { get; set; }
    }
}
