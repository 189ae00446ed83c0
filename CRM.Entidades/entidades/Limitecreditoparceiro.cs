using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LIMITECREDITOPARCEIRO")]
    public class Limitecreditoparceiro : SyncEntity
    {
        [Key] [Column("IDLIMITECREDITOPARCEIRO")]
        public long IDLimitecreditoparceiro { get; set; }
    }
}
