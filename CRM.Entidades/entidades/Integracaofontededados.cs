using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INTEGRACAOFONTEDEDADOS")]
    public class Integracaofontededados : SyncEntity
    {
        [Key] [Column("IDINTEGRACAOFONTEDEDADOS")]
        public long IDIntegracaofontededados { get; set; }
    }
}
