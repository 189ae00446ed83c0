using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ITEMTABELADEPRECO")]
    public class ItemTabelaDePreco : SyncEntity
    {
        [Key] [Column("IDITEMTABELADEPRECO")]
        public long IDItemTabelaDePreco { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CUSTOUNITARIO")]
        public decimal? CustoUnitario { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DATA_BASE")]
        public DateTime? Data_base { get; set; }
        [Column("DATAFIMVIGENCIAPONTUALIDADE")]
        public DateTime? Datafimvigenciapontualidade { get; set; }
        [Column("DATALIMITEVENCIMENTO")]
        public DateTime? Datalimitevencimento { get; set; }
        [Column("DESCONTOMAXIMO", TypeName = "NUMERIC")]
        public decimal? DescontoMaximo { get; set; }
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PERCENTUALANTECIPACAO")]
        public decimal? PercentualAntecipacao { get; set; }
        [Column("PERCENTUALPOSTERGACAO")]
        public decimal? Percentualpostergacao { get; set; }
        [Column("PERCENTUALPREMIACAO")]
        public decimal? Percentualpremiacao { get; set; }
        [Column("PONTUALIDADE")]
        public string Pontualidade { get; set; }
        [Column("PONTUALIDADECONDICIONAL")]
        public string Pontualidadecondicional { get; set; }
        [Column("PRECO")]
        public decimal? Preco { get; set; }
        [Column("PRECOMINIMO")]
        public decimal? PrecoMinimo { get; set; }
        [Column("PRECOCOOPERADO")]
        public decimal? Precocooperado { get; set; }
        [Column("PRECOMAXIMO")]
        public decimal? Precomaximo { get; set; }
        [Column("PROMOCAO")]
        public string Promocao { get; set; }
        [Column("QUANTIDADEMAXIMAPORPEDIDO")]
        public decimal? QuantidadeMaximaPorPedido { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("VALORPREMIACAO")]
        public decimal? ValorPremiacao { get; set; }
    }
}
