using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTABELAPRECOITEM")]
    public class PVTabelaPrecoItem : SyncEntity
    {
        [Key] [Column("IDPVTABELAPRECOITEM")]
        public long IDPVTabelaPrecoItem { get; set; }
        [Column("ACRESCIMOPOSTECIPACAO")]
        public string Acrescimopostecipacao { get; set; }
        [Column("CUSTOUNITARIO", TypeName = "NUMERIC")]
        public decimal CustoUnitario { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime DataHoraInicioVigencia { get; set; }
        [Column("DATALIMITEDESCONTOOFERTA")]
        public DateTime? Datalimitedescontooferta { get; set; }
        [Column("DESCONTOCOMERCIAL")]
        public decimal? DescontoComercial { get; set; }
        [Column("DESCONTOMAXIMO")]
        public decimal? DescontoMaximo { get; set; }
        [Column("DESCONTOOFERTA")]
        public decimal DescontoOferta { get; set; }
        [Column("DESCONTOANTECIPACAO")]
        public decimal? Descontoantecipacao { get; set; }
        [Column("DESCONTOINCONDICIONAL")]
        public decimal? Descontoincondicional { get; set; }
        [Column("DIASCARENCIAPOSTECIPACAO")]
        public int? Diascarenciapostecipacao { get; set; }
        [Column("IDPVTABELAPRECO")]
        public long IDPVTabelaPreco { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("MARGEMGERENCIAL")]
        public string Margemgerencial { get; set; }
        [Column("MARGEMMINIMA")]
        public string Margemminima { get; set; }
        [NotMapped]
        public PVTabelaPreco PVTabelaPrecoEntidade { get; set; }
        [Column("PERCENTUALDESCONTORENEGOCIA")]
        public decimal PercentualDescontoRenegocia { get; set; }
        [Column("PONTUALIDADEDESCONTO")]
        public decimal? PontualidadeDesconto { get; set; }
        [Column("PONTUALIDADECONDICIONAL")]
        public string Pontualidadecondicional { get; set; }
        [Column("PONTUALIDADEDATALIMITEVENCIMENTO")]
        public string Pontualidadedatalimitevencimento { get; set; }
        [Column("PRECO", TypeName = "NUMERIC")]
        public decimal? Preco { get; set; }
        [Column("PRECOMINIMO")]
        public decimal? PrecoMinimo { get; set; }
        /// <summary>Description of the item's price table (the queries' TP.DESCRICAO).</summary>
        [NotMapped]
        public string Descricao { get; set; }
        [Column("PRECOMAXIMO")]
        public decimal? Precomaximo { get; set; }
        [Column("PRECONAOSOCIO")]
        public decimal? Preconaosocio { get; set; }
        [NotMapped]
        public Produto ProdutoEntidade { get; set; }
        [Column("PROMOCAO", TypeName = "NUMERIC")]
        public string Promocao { get; set; }
        [Column("QUANTIDADEMAXIMAITEM")]
        public decimal? QuantidadeMaximaItem { get; set; }
        [Column("QUANTIDADEMINIMAITEM")]
        public decimal? QuantidadeMinimaItem { get; set; }
        [Column("TABITE")]
        public string Tabite { get; set; }
        [Column("TPI")]
        public string Tpi { get; set; }
    }
}
