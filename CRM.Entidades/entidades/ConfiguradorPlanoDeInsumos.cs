using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORPLANODEINSUMOS")]
    public class ConfiguradorPlanoDeInsumos : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORPLANODEINSUMOS")]
        public long IDConfiguradorPlanoDeInsumos { get; set; }
    }
}
