using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDAVENCIMENTO")]
    public class PedidoVendaVencimento : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDAVENCIMENTO")]
        public long IDPedidoVendaVencimento { get; set; }
        [Column("DATA")]
        public DateTime? Data { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDPRAZOCONDICAODEPAGAMENTO")]
        public long? IDPrazoCondicaoDePagamento { get; set; }
        [Column("PRAZO")]
        public decimal? Prazo { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("VALORTOTAL")]
        public decimal? ValorTotal { get; set; }
    }
}
