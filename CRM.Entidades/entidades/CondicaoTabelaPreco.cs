using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAOTABELAPRECO")]
    public class CondicaoTabelaPreco : SyncEntity
    {
        [Key] [Column("IDCONDICAOTABELAPRECO")]
        public long IDcondicaotabelapreco { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDTABELACOMISSAO")]
        public long? IDTabelaComissao { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
        [Column("IDTABELAPRECOFRETE")]
        public long? IDTabelaPrecoFrete { get; set; }
        [Column("IDTIPONEGOCIACAO")]
        public long? IDTipoNegociacao { get; set; }
        [Column("TROCA")]
        public bool? Troca { get; set; }
        [Column("EXIBIRVALORPRODUTO")]
        public bool? ExibirValorProduto { get; set; }
    }
}
