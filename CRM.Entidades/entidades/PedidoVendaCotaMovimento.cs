using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAMOVIMENTO")]
    public class PedidoVendaCotaMovimento : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAMOVIMENTO")]
        public long IDPedidoVendaCotaMovimento { get; set; }
        [Column("DATAHORAPROCESSAMENTO")]
        public DateTime? Datahoraprocessamento { get; set; }
        [Column("EXCLUIDO")]
        public string Excluido { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDPEDIDOVENDACOTAPRODUTO")]
        public long? IDPedidoVendaCotaProduto { get; set; }
        [Column("PROCESSADO")]
        public string Processado { get; set; }
        [Column("QUANTIDADEUTILIZADA")]
        public decimal? Quantidadeutilizada { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
    }
}
