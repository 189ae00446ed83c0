using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDO")]
    public class Pedido : SyncEntity
    {
        [Key] [Column("IDPEDIDO")]
        public long IDPedido { get; set; }
        [Column("ATENDIDO")]
        public bool? Atendido { get; set; }
        [Column("CANCELADO")]
        public bool? Cancelado { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("FINALIZADO")]
        public bool? Finalizado { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDFILIAL")]
        public long? IDFilial { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long? IDLocalFaturamento { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPARCEIROENTREGA")]
        public long? IDParceiroEntrega { get; set; }
        [NotMapped]
        public long IDSafra { get; set; }
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? IDTipoDocumentoCobranca { get; set; }
        [Column("IDTIPONEGOCIACAO")]
        public long? IDTipoNegociacao { get; set; }
        [Column("PARCIALMENTEATENDIDO")]
        public bool? Parcialmenteatendido { get; set; }
        [Column("STATUS")]
        public string Status { get; set; }
        [Column("APROVADO")]
        public bool? Aprovado { get; set; }
        [Column("BLOQUEADO")]
        public bool? Bloqueado { get; set; }
        [Column("EXPEDIDO", TypeName = "NUMERIC")]
        public decimal? Expedido { get; set; }
        [Column("FRETECIF")]
        public bool? FreteCif { get; set; }
        [Column("INTEGRADO", TypeName = "NUMERIC")]
        public decimal? Integrado { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("ORDEMDECOMPRA")]
        public string OrdemDeCompra { get; set; }
        [Column("REGRABLOQUEIO")]
        public string RegraBloqueio { get; set; }
        [Column("COMMODITECULTURA")]
        public string CommoditeCultura { get; set; }
        [Column("COMMODITEVALORVENDA", TypeName = "NUMERIC")]
        public decimal? CommoditeValorVenda { get; set; }
        [Column("IDSOCIO")]
        public long? IDSocio { get; set; }
    }
}
