using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDANEGOCIACAOTROCA")]
    public class PedidoVendaNegociacaoTroca : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDANEGOCIACAOTROCA")]
        public long IDPedidoVendaNegociacaoTroca { get; set; }
        [Column("PERCENTUALFACS")]
        public decimal PercentualFACS { get; set; }
        [Column("PERCENTUALFETHAB")]
        public decimal PercentualFETHAB { get; set; }
        [Column("PERCENTUALFUNRURAL")]
        public decimal PercentualFUNRURAL { get; set; }
        [Column("PERCENTUALSENAR")]
        public decimal PercentualSENAR { get; set; }
        [Column("VALORLIQUIDO")]
        public decimal ValorLiquido { get; set; }
        [Column("VALORUNITARIOFACS")]
        public decimal ValorUnitarioFACS { get; set; }
        [Column("VALORUNITARIOFETHAB")]
        public decimal ValorUnitarioFETHAB { get; set; }
        [Column("VALORUNITARIOFUNRURAL")]
        public decimal ValorUnitarioFUNRURAL { get; set; }
        [Column("VALORUNITARIOSENAR")]
        public decimal ValorUnitarioSENAR { get; set; }
    }
}
