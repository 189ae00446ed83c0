using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSATENDIMENTO")]
    public class PainelAtendimentosAtendimento : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSATENDIMENTO")]
        public long IDPainelAtendimentosAtendimento { get; set; }
    }
}
