using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CAMPANHATROCA")]
    public class CampanhaTroca : SyncEntity
    {
        [Key] [Column("IDCAMPANHATROCA")]
        public long IDCampanhaTroca { get; set; }
        [Column("ALTERADOSE")]
        public bool? AlteraDose { get; set; }
        [Column("ANO")]
        public int? Ano { get; set; }
        [Column("ARREDONDARQUANTIDADE")]
        public decimal? ArredondarQuantidade { get; set; }
        [Column("ARREDONDARTOTAL")]
        public decimal? ArredondarTotal { get; set; }
        [Column("ARREDONDARUNIDADEMEDIDABASE")]
        public bool? ArredondarUnidadeMedidaBase { get; set; }
        [Column("ARREDONDARUNIDADEMEDIDABASEETOTAL")]
        public decimal? ArredondarUnidadeMedidaBaseETotal { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CAMPANHADEGRAOS")]
        public decimal? CampanhaDeGraos { get; set; }
        [Column("CASASDECIMAIS")]
        public int? CasasDecimais { get; set; }
        [Column("CASASDECIMAIS_VALORCOMERCIAL")]
        public int? CasasDecimais_ValorComercial { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }
        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("FATORCONVERSAO")]
        public decimal? FatorConversao { get; set; }
        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDPRODUTOTROCA")]
        public long? IDProdutoTroca { get; set; }
        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }
        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }
        [Column("IDUNIDADEMEDIDABASE")]
        public long? Idunidademedidabase { get; set; }
        [Column("IDUNIDADEMEDIDACOMERCIAL")]
        public long? Idunidademedidacomercial { get; set; }
        [Column("MOEDA")]
        public string Moeda { get; set; }
        [Column("OCULTARVALORESSIMULACAOTROCA")]
        public bool? OcultarValoresSimulacaoTroca { get; set; }
        [Column("PERMITEEDITARVALORPRODUTO")]
        public bool? PermiteEditarValorProduto { get; set; }
        [Column("QTDEDIASCAMPANHAABERTA")]
        public decimal? QtdeDiasCampanhaAberta { get; set; }
        [Column("QTDEMINIMAPRODUTOS")]
        public decimal? QtdeMinimaProdutos { get; set; }
        [Column("QTDESACASPORCAMPANHA")]
        public decimal? QtdeSacasPorCampanha { get; set; }
        [Column("TIPOCAMPANHAINSUMO")]
        public int? TipoCampanhaInsumo { get; set; }
        [Column("USATABELADEPRECO")]
        public bool? UsaTabelaDePreco { get; set; }
        [Column("VALORTROCA")]
        public decimal? ValorTroca { get; set; }
    }
}
