using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("INSUMOPLANEJADO")]
    public class InsumoPlanejado : SyncEntity
    {
        [Key] [Column("IDINSUMOPLANEJADO")]
        public long IDInsumoPlanejado { get; set; }
        [Column("DATAATUALIZACAO")]
        public DateTime? DataAtualizacao { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAENTREGA")]
        public DateTime? DataEntrega { get; set; }
        [Column("ESPACAMENTO")]
        public string Espacamento { get; set; }
        [Column("ESTOQUEARETIRAR")]
        public string EstoqueARetirar { get; set; }
        [Column("ESTOQUENAPROPRIEDADE")]
        public string EstoqueNaPropriedade { get; set; }
        [Column("FATORDECORRECAO")]
        public decimal? FatorDeCorrecao { get; set; }
        [Column("GERMINACAO")]
        public string Germinacao { get; set; }
        [Column("IDPACOTEINSUMOS")]
        public long? IDPacoteInsumos { get; set; }
        [Column("IDPLANODEINSUMO")]
        public long? IDPlanoDeInsumo { get; set; }
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? Idunidadedemedidaarea { get; set; }
        [Column("IDUNIDADEDEMEDIDAQTD")]
        public long? Idunidadedemedidaqtd { get; set; }
        [Column("IDUNIDADEDEMEDIDAQTDEST")]
        public long? Idunidadedemedidaqtdest { get; set; }
        [Column("MODODEAPLICACAO")]
        public string Mododeaplicacao { get; set; }
        [Column("NUMERODEPLANTAS")]
        public string NumeroDePlantas { get; set; }
        [Column("NUMERODEUNIDADESDOPRODUTO", TypeName = "NUMERIC")]
        public string Numerodeunidadesdoproduto { get; set; }
        [Column("PESOMILSEMENTES")]
        public decimal? PesoMilSementes { get; set; }
        [Column("QUANTIDADERECOMENDADA")]
        public decimal? QuantidadeRecomendada { get; set; }
        [Column("QUANTIDADESEMENTE")]
        public decimal? QuantidadeSemente { get; set; }
        [Column("QUANTIDADEESTOQUE")]
        public decimal? Quantidadeestoque { get; set; }
        [Column("QUANTIDADENECESSARIA")]
        public decimal? Quantidadenecessaria { get; set; }
        [Column("SEMENTESMETROLINEAR")]
        public string SementesMetroLinear { get; set; }
        [Column("UTILIZACALCULADORADESEMENTE")]
        public bool? UtilizaCalculadoraDeSemente { get; set; }
        [Column("VALOR")]
        public decimal? Valor { get; set; }
        [Column("VALORTOTAL")]
        public decimal? ValorTotal { get; set; }
    }
}
