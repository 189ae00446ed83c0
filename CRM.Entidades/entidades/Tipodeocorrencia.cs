using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEOCORRENCIA")]
    public class Tipodeocorrencia : SyncEntity
    {
        [Key] [Column("IDTIPODEOCORRENCIA")]
        public long IDTipodeocorrencia { get; set; }
    }
}
