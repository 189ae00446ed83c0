using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LOCALTIPOPARCEIRO")]
    public class Localtipoparceiro : SyncEntity
    {
        [Key] [Column("IDLOCALTIPOPARCEIRO")]
        public long IDLocaltipoparceiro { get; set; }
    }
}
