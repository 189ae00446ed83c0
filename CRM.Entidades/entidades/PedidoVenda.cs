using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDA")]
    public class PedidoVenda : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDA")]
        public long IDPedidoVenda { get; set; }
        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }
        [Column("PERCENTUALMARGEM")]
        public decimal PercentualMargem { get; set; }
        [Column("VALORMARGEM")]
        public decimal ValorMargem { get; set; }
    }
}
