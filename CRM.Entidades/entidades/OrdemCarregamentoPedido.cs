using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ORDEMCARREGAMENTOPEDIDO")]
    public class OrdemCarregamentoPedido : EntityControle
    {
        /// <summary>-1 marks a line not yet saved (the line screen reads it so).</summary>
        [Key] [Column("IDORDEMCARREGAMENTOPEDIDO")]
        public long IDOrdemCarregamentoPedido { get; set; } = -1;
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDORDEMCARREGAMENTO")]
        public long IDOrdemCarregamento { get; set; }
        /// <summary>-1 while no sales order is chosen.</summary>
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; } = -1;
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public List<OrdemCarregamentoPedidoItem> ListaOrdemCarregamentoPedidoItem { get; set; }
        [NotMapped]
        public PVPedido PVPedidoEntidade { get; set; }
        [NotMapped]
        public Parceiro ParceiroEntidade { get; set; }
        [Column("SALDOACARREGAR")]
        public decimal? SaldoACarregar { get; set; }
        [Column("SALDOACARREGARFIXO")]
        public decimal? SaldoACarregarFixo { get; set; }
        [Column("SALDOPEDIDO")]
        public decimal? SaldoPedido { get; set; }
        [Column("STATUS")]
        public int? Status { get; set; }
    }
}
