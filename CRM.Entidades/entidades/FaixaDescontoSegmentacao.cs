using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FAIXADESCONTOSEGMENTACAO")]
    public class FaixaDescontoSegmentacao : SyncEntity
    {
        [Key] [Column("IDFAIXADESCONTOSEGMENTACAO")]
        public long IDFaixaDescontoSegmentacao { get; set; }
    }
}
