using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRADESCONTOREGRAS")]
    public class RegraDescontoRegras : SyncEntity
    {
        [Key] [Column("IDREGRADESCONTOREGRAS")]
        public long IDRegraDescontoRegras { get; set; }
    }
}
