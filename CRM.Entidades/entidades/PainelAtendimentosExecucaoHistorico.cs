using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSEXECUCAOHISTORICO")]
    public class PainelAtendimentosExecucaoHistorico : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSEXECUCAOHISTORICO")]
        public long IDPainelAtendimentosExecucaoHistorico { get; set; }
    }
}
