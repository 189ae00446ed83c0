using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL")]
    public class ConfiguradorSincronizacaoTempoMaximoFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSINCRONIZACAOTEMPOMAXIMOFILIAL")]
        public long IDConfiguradorSincronizacaoTempoMaximoFilial { get; set; }
    }
}
