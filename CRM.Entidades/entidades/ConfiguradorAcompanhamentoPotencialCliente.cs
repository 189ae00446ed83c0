using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE")]
    public class ConfiguradorAcompanhamentoPotencialCliente : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORACOMPANHAMENTOPOTENCIALCLIENTE")]
        public long IDConfiguradorAcompanhamentoPotencialCliente { get; set; }
    }
}
