using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDAATENDIDOVENCIMENTO")]
    public class PedidoVendaAtendidoVencimento : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDAATENDIDOVENCIMENTO")]
        public long IDPedidoVendaAtendidoVencimento { get; set; }
        [Column("DATA")]
        public DateTime? Data { get; set; }
        [Column("IDPEDIDOVENDAATENDIDO")]
        public long? IDPedidoVendaAtendido { get; set; }
        [Column("PRAZO")]
        public decimal? Prazo { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
    }
}
