using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PAINELATENDIMENTOSHISTORICOREPROGRAMACAO")]
    public class PainelAtendimentosHistoricoReprogramacao : SyncEntity
    {
        [Key] [Column("IDPAINELATENDIMENTOSHISTORICOREPROGRAMACAO")]
        public long IDPainelAtendimentosHistoricoReprogramacao { get; set; }
    }
}
