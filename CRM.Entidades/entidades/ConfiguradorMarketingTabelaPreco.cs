using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORMARKETINGTABELAPRECO")]
    public class ConfiguradorMarketingTabelaPreco : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORMARKETINGTABELAPRECO")]
        public long IDConfiguradorMarketingTabelaPreco { get; set; }
    }
}
