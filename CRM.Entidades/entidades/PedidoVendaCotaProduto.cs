using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDACOTAPRODUTO")]
    public class PedidoVendaCotaProduto : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDACOTAPRODUTO")]
        public long IDPedidoVendaCotaProduto { get; set; }
        [Column("BLOQUEIADESCONTOS")]
        public bool? BloqueiaDescontos { get; set; }
        [Column("BLOQUEIAVALORUNITARIO")]
        public bool? BloqueiaValorUnitario { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDPEDIDOVENDACOTA")]
        public long? IDPedidoVendaCota { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("QUANTIDADERESTANTE")]
        public decimal? QuantidadeRestante { get; set; }
    }
}
