using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("SAIDADEINSUMOAPLICADO")]
    public class SaidaDeInsumoAplicado : SyncEntity
    {
        [Key] [Column("IDSAIDADEINSUMOAPLICADO")]
        public long IDSaidaDeInsumoAplicado { get; set; }
    }
}
