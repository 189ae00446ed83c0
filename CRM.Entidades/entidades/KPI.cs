using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("KPI")]
    public class KPI : SyncEntity
    {
        [Key] [Column("IDKPI")]
        public long IDKPI { get; set; }
        [Column("IDCATEGORIAABAS")]
        public long IDCategoriaAbas { get; set; }
        [Column("IDKPIPK")]
        public long IDKPIPK { get; set; }
        [Column("TEMPLATE")]
        public int Template { get; set; }
        [Column("TITULO")]
        public string Titulo { get; set; }
    }
}
