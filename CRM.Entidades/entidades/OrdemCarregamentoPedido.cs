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
        [Key] [Column("IDORDEMCARREGAMENTOPEDIDO")]
        public long IDOrdemCarregamentoPedido { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDORDEMCARREGAMENTO")]
        public long IDOrdemCarregamento { get; set; }
        [Column("IDPVPEDIDO")]
        public long IDPVPedido { get; set; }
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
