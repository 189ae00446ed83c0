using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("INSUMOAPLICADO")]
    public class Insumoaplicado : SyncEntity
    {
        [Key] [Column("IDINSUMOAPLICADO")]
        public long IDInsumoaplicado { get; set; }
    }
}
