using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARAMETROGRID")]
    public class ParametroGrid : SyncEntity
    {
        [Key] [Column("IDPARAMETROGRID")]
        public long IDParametroGrid { get; set; }
        [Column("COLUNAVISIVEL")]
        public string ColunaVisivel { get; set; }
    }
}
