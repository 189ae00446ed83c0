using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PARCEIROASSOCIADO")]
    public class Parceiroassociado : SyncEntity
    {
        [Key] [Column("IDPARCEIROASSOCIADO")]
        public long IDParceiroassociado { get; set; }
    }
}
