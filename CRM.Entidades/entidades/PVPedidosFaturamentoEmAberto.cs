using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>An ERP order line still to invoice or deliver (open orders report, ContainerConsultaPedidosEmAbertoDAO).</summary>
    [Table("PVPEDIDOSFATURAMENTOEMABERTO")]
    public class PVPedidosFaturamentoEmAberto : SyncEntity
    {
        [Key] [Column("IDPVPEDIDOSFATURAMENTOEMABERTO")]
        public long IDPVPedidosFaturamentoEmAberto { get; set; }
        [Column("CODIGOEMPRESA")]
        public string CodigoEmpresa { get; set; }
        [Column("CODIGOPARCEIRO")]
        public string CodigoParceiro { get; set; }
        [Column("CODIGOPRODUTO")]
        public string CodigoProduto { get; set; }
        [Column("DATAEMISSAO")]
        public DateTime? DataEmissao { get; set; }
        [Column("DEVOLVIDA")]
        public bool? Devolvida { get; set; }
        [Column("DOCUMENTO")]
        public string Documento { get; set; }
        [Column("ENTREGUE", TypeName = "NUMERIC")]
        public decimal? Entregue { get; set; }
        [Column("FATURADA")]
        public string Faturada { get; set; }
        [Column("PARCEIRO")]
        public string Parceiro { get; set; }
        [Column("PRODUTO")]
        public string Produto { get; set; }
        [Column("SALDO", TypeName = "NUMERIC")]
        public decimal? Saldo { get; set; }
        [Column("VALORLIQUIDO", TypeName = "NUMERIC")]
        public decimal? ValorLiquido { get; set; }
    }
}
