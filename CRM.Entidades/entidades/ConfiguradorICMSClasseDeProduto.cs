using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORICMSCLASSEDEPRODUTO")]
    public class ConfiguradorICMSClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORICMSCLASSEDEPRODUTO")]
        public long IDConfiguradorICMSClasseDeProduto { get; set; }
    }
}
