using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PEDIDOVENDA")]
    public class PedidoVenda : SyncEntity
    {
        [Key] [Column("IDPEDIDOVENDA")]
        public long IDPedidoVenda { get; set; }
        [Column("APROVADO")]
        public bool? Aprovado { get; set; }
        [Column("AREAPEDIDO")]
        public decimal? Areapedido { get; set; }
        [Column("AREAPLANOSAFRA")]
        public decimal? Areaplanosafra { get; set; }
        [Column("ASSINATURA")]
        public string Assinatura { get; set; }
        [Column("ATENDIDO")]
        public bool? Atendido { get; set; }
        [Column("BLOQUEADO")]
        public bool? Bloqueado { get; set; }
        [Column("CANCELADO")]
        public bool? Cancelado { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? DataEntrega { get; set; }
        [Column("DATAFINALIZACAO")]
        public DateTime? Datafinalizacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("EXIBIRVALORCOMMODITY")]
        public bool? Exibirvalorcommodity { get; set; }
        [Column("FINALIZADO")]
        public bool? Finalizado { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDLOCALENTREGA")]
        public long? IDLocalEntrega { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long? IDLocalFaturamento { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
        [Column("IDTIPONEGOCIACAO")]
        public long? IDTipoNegociacao { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? Idunidadedemedidaarea { get; set; }
        [Column("INTEGRADO")]
        public bool? Integrado { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PARCIALMENTEATENDIDO")]
        public bool? Parcialmenteatendido { get; set; }
        [NotMapped]
        public decimal PercentualMargem { get; set; }
        [Column("TROCA")] [SqliteDefault("0")]
        public bool Troca { get; set; }
        [Column("VALIDARCOTA")]
        public int? ValidarCota { get; set; }
        [Column("VALORMARGEM")]
        public decimal? ValorMargem { get; set; }
    }
}
