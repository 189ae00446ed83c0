using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONFIGURADORSEGMENTACAOFILIAL")]
    public class ConfiguradorSegmentacaoFilial : SyncEntity
    {
        [Key] [Column("IDCONFIGURADORSEGMENTACAOFILIAL")]
        public long IDConfiguradorSegmentacaoFilial { get; set; }
    }
}
