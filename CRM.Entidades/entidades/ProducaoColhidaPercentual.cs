using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PRODUCAOCOLHIDAPERCENTUAL")]
    public class ProducaoColhidaPercentual : SyncEntity
    {
        [Key] [Column("IDPRODUCAOCOLHIDAPERCENTUAL")]
        public long IDProducaoColhidaPercentual { get; set; }
    }
}
