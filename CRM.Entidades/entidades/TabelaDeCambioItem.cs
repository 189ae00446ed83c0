using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TABELADECAMBIOITEM")]
    public class TabelaDeCambioItem : SyncEntity
    {
        [Key] [Column("IDTABELADECAMBIOITEM")]
        public long IDTabelaDeCambioItem { get; set; }
        [Column("COTACAO")]
        public decimal Cotacao { get; set; }
        [Column("COTACAOVENDA")]
        public decimal CotacaoVenda { get; set; }
    }
}
