using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INTEGRACAOSERVICOS")]
    public class Integracaoservicos : SyncEntity
    {
        [Key] [Column("IDINTEGRACAOSERVICOS")]
        public long IDIntegracaoservicos { get; set; }
    }
}
