using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEJUSTIFICATIVA")]
    public class Tipodejustificativa : SyncEntity
    {
        [Key] [Column("IDTIPODEJUSTIFICATIVA")]
        public long IDTipodejustificativa { get; set; }
    }
}
