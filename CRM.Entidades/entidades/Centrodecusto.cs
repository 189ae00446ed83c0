using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CENTRODECUSTO")]
    public class Centrodecusto : SyncEntity
    {
        [Key] [Column("IDCENTRODECUSTO")]
        public long IDCentrodecusto { get; set; }
    }
}
