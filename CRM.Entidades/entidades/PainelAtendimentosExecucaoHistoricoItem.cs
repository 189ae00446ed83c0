using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSEXECUCAOHISTORICOITEM")]
    public class PainelAtendimentosExecucaoHistoricoItem : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSEXECUCAOHISTORICOITEM")]
        public long IDPainelAtendimentosExecucaoHistoricoItem { get; set; }
    }
}
