using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOFORMULADOR")]
    public class CotacaoFormulador : SyncEntity
    {
        [Key] [Column("IDCOTACAOFORMULADOR")]
        public long IDCotacaoFormulador { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime DataPrevisaoEntrega { get; set; }
        [NotMapped]
        public decimal Desconto { get; set; }
        [Column("DESCONTOALVO")]
        public decimal DescontoAlvo { get; set; }
        [NotMapped]
        public long IDAgente { get; set; }
        [NotMapped]
        public long IDCotacao { get; set; }
        [NotMapped]
        public long IDEmbalagem { get; set; }
        [NotMapped]
        public long? IDFormulador { get; set; }
        [NotMapped]
        public long IDLocalFaturamento { get; set; }
        [NotMapped]
        public long IDProduto { get; set; }
        [NotMapped]
        public long IDSafra { get; set; }
        [Column("IDTABELAPRECO")]
        public long IDTabelaPreco { get; set; }
        [NotMapped]
        public string Observacao { get; set; }
        [NotMapped]
        public decimal Quantidade { get; set; }
        [NotMapped]
        public decimal Total { get; set; }
        [NotMapped]
        public decimal ValorDesconto { get; set; }
        [Column("VALORPRECOALVO")]
        public decimal ValorPrecoAlvo { get; set; }
        [NotMapped]
        public decimal ValorTabela { get; set; }
        [NotMapped]
        public decimal ValorUnitario { get; set; }
        [Column("VALORUNITARIOFRETENEGOCIADO")]
        public decimal ValorUnitarioFreteNegociado { get; set; }
    }
}
