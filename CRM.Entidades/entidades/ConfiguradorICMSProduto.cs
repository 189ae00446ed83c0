using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORICMSPRODUTO")]
    public class ConfiguradorICMSProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORICMSPRODUTO")]
        public long IDConfiguradorICMSProduto { get; set; }
    }
}
