using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("HISTORICOPRODUCAOENTREGUE")]
    public class Historicoproducaoentregue : SyncEntity
    {
        [Key] [Column("IDHISTORICOPRODUCAOENTREGUE")]
        public long IDHistoricoproducaoentregue { get; set; }
    }
}
