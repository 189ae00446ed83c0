using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORCLASSIFICACAODEPARCEIRO")]
    public class ConfiguradorClassificacaoDeParceiro : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORCLASSIFICACAODEPARCEIRO")]
        public long IDConfiguradorClassificacaoDeParceiro { get; set; }
    }
}
