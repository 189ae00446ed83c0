using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARAMETRO")]
    public class Parametro : SyncEntity
    {
        [Key] [Column("IDPARAMETRO")]
        public long idparametro { get; set; }
    }
}
