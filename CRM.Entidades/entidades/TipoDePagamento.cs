using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODEPAGAMENTO")]
    public class TipoDePagamento : SyncEntity
    {
        [Key] [Column("IDTIPODEPAGAMENTO")]
        public long IdTipoDePagamento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
