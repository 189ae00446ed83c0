using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMPEDIDOVENDA")]
    public class ItemPedidoVenda : SyncEntity
    {
        [Key] [Column("IDITEMPEDIDOVENDA")]
        public long IDItemPedidoVenda { get; set; }
        [Column("AREAPEDIDO")]
        public decimal? Areapedido { get; set; }
        [Column("CUSTOUNITARIO", TypeName = "NUMERIC")]
        public decimal? CustoUnitario { get; set; }
        [Column("CUSTOUNITARIOBASE")]
        public decimal? CustoUnitarioBase { get; set; }
        [Column("DATAENTREGAITEM")]
        public DateTime? DataEntregaItem { get; set; }
        [Column("DATAHORAALTERACAOCOMISSAO")]
        public DateTime? Datahoraalteracaocomissao { get; set; }
        [Column("DOSE")]
        public decimal? Dose { get; set; }
        [Column("IDCAMPANHA")]
        public long? IDCampanha { get; set; }
        [Column("IDCAMPANHAREGRADESCONTO")]
        public long? IDCampanhaRegraDesconto { get; set; }
        [Column("IDITEMTABELADEPRECO")]
        public long? IDItemTabelaDePreco { get; set; }
        [Column("IDPEDIDOVENDA")]
        public long? IDPedidoVenda { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDUNIDADEMEDIDA")]
        public long? IDUnidadeMedida { get; set; }
        [Column("IDUNIDADEMEDIDAAREA")]
        public long? Idunidademedidaarea { get; set; }
        [Column("IDUNIDADEMEDIDAVENDA")]
        public long? Idunidademedidavenda { get; set; }
        [Column("IDUSUARIOALTERACAOCOMISSAO")]
        public long? Idusuarioalteracaocomissao { get; set; }
        [Column("MARGEM")]
        public decimal? Margem { get; set; }
        [Column("NUMEROAPLICACAO")]
        public decimal? NumeroAplicacao { get; set; }
        [Column("PERCENTUALACRESCIMO")]
        public decimal? PercentualAcrescimo { get; set; }
        [Column("PERCENTUALDESCONTO")]
        public decimal? PercentualDesconto { get; set; }
        [Column("PERCENTUALDESCONTOCAMPANHA")]
        public decimal? PercentualDescontoCampanha { get; set; }
        [Column("PERCENTUALDESCONTOCAMPANHACOMPLEMENTAR")]
        public decimal? PercentualDescontoCampanhaComplementar { get; set; }
        [Column("QUANTIDADE")]
        public decimal? Quantidade { get; set; }
        [Column("QUANTIDADEATENDIDA")]
        public decimal? QuantidadeAtendida { get; set; }
        [Column("QUANTIDADEEXCEDENTE")]
        public decimal? QuantidadeExcedente { get; set; }
        [Column("TOTALSEMDESCONTO", TypeName = "NUMERIC")]
        public decimal? TotalSemDesconto { get; set; }
        [Column("VALORACRESCIMO")]
        public decimal? ValorAcrescimo { get; set; }
        [Column("VALORDESCONTO")]
        public decimal? ValorDesconto { get; set; }
        [Column("VALORDESCONTOCAMPANHA")]
        public decimal? ValorDescontoCampanha { get; set; }
        [Column("VALORDESCONTOCAMPANHACOMPLEMENTAR")]
        public decimal? ValorDescontoCampanhaComplementar { get; set; }
        [Column("VALORTOTAL")]
        public decimal? ValorTotal { get; set; }
        [Column("VALORUNITARIO")]
        public decimal? ValorUnitario { get; set; }
        [Column("VALORUNITARIOPRODUTO")]
        public decimal? ValorUnitarioProduto { get; set; }
    }
}
