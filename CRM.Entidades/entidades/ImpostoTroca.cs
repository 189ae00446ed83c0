using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("IMPOSTOTROCA")]
    public class ImpostoTroca : SyncEntity
    {
        [Key] [Column("IDIMPOSTOTROCA")]
        public long IDImpostoTroca { get; set; }
    }
}
