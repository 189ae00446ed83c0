using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ORDEMCARREGAMENTOPEDIDOITEM")]
    public class OrdemCarregamentoPedidoItem : SyncEntity
    {
        [Key] [Column("IDORDEMCARREGAMENTOPEDIDOITEM")]
        public long IDOrdemCarregamentoPedidoItem { get; set; }
        [Column("COMPLEMENTO")]
        public string Complemento { get; set; }
        [Column("DATAENTREGA")]
        public DateTime DataEntrega { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAOLOCALENTREGA")]
        public string DescricaoLocalEntrega { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDORDEMCARREGAMENTOPEDIDO")]
        public long? IDOrdemCarregamentoPedido { get; set; }
        [Column("IDPVPEDIDOITEM")]
        public long IDPVPedidoItem { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public Local LocalEntidade { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
        [NotMapped]
        public PVPedidoItem PVPedidoItemEntidade { get; set; }
        [Column("SALDOACARREGAR", TypeName = "NUMERIC")]
        public decimal SaldoACarregar { get; set; }
        [Column("SALDODISPONIVEL")]
        public decimal SaldoDisponivel { get; set; }
        [Column("TOTALACARREGAR")]
        public decimal TotalACarregar { get; set; }
    }
}
