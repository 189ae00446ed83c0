using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ACAOCORRETIVA")]
    public class Acaocorretiva : SyncEntity
    {
        [Key] [Column("IDACAOCORRETIVA")]
        public long IDAcaocorretiva { get; set; }
    }
}
