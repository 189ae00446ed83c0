using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGCALCULOREBANHOCLASSEDEPRODUTO")]
    public class ConfigCalculoRebanhoClasseDeProduto : SyncEntity
    {
        [Key] [Column("IDCONFIGCALCULOREBANHOCLASSEDEPRODUTO")]
        public long IDConfigCalculoRebanhoClasseDeProduto { get; set; }
    }
}
