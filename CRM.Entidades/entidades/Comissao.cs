using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("COMISSAO")]
    public class Comissao : SyncEntity
    {
        [Key] [Column("IDCOMISSAO")]
        public long IDComissao { get; set; }
    }
}
