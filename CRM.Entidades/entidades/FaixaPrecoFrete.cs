using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FAIXAPRECOFRETE")]
    public class FaixaPrecoFrete : SyncEntity
    {
        [Key] [Column("IDFAIXAPRECOFRETE")]
        public long IDFaixaPrecoFrete { get; set; }
    }
}
