using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("COTACAOFORMULADOR")]
    public class CotacaoFormulador : SyncEntity
    {
        [Key] [Column("IDCOTACAOFORMULADOR")]
        public long IDCotacaoFormulador { get; set; }
        [Column("DATAPREVISAOENTREGA")]
        public DateTime DataPrevisaoEntrega { get; set; }
        [Column("DESCONTO")]
        public decimal Desconto { get; set; }
        [Column("DESCONTOALVO")]
        public decimal DescontoAlvo { get; set; }
        [Column("IDAGENTE")]
        public long IDAgente { get; set; }
        [Column("IDCOTACAO")]
        public long IDCotacao { get; set; }
        [Column("IDEMBALAGEM")]
        public long IDEmbalagem { get; set; }
        [Column("IDFORMULADOR")]
        public long? IDFormulador { get; set; }
        [Column("IDLOCALFATURAMENTO")]
        public long IDLocalFaturamento { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDSAFRA")]
        public long IDSafra { get; set; }
        [Column("IDTABELAPRECO")]
        public long IDTabelaPreco { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("QUANTIDADE")]
        public decimal Quantidade { get; set; }
        [Column("TOTAL")]
        public decimal Total { get; set; }
        [Column("VALORDESCONTO")]
        public decimal ValorDesconto { get; set; }
        [Column("VALORPRECOALVO")]
        public decimal ValorPrecoAlvo { get; set; }
        [Column("VALORTABELA")]
        public decimal ValorTabela { get; set; }
        [Column("VALORUNITARIO")]
        public decimal ValorUnitario { get; set; }
        [Column("VALORUNITARIOFRETENEGOCIADO")]
        public decimal ValorUnitarioFreteNegociado { get; set; }
    }
}
