/*
 * Maps trade-campaign data for SQLite in four types. The campaign row holds its product, units,
 * price table, validity dates, rounding switches and display defaults. Item rows link products to
 * a campaign through IDCampanhaTroca, with a dose and value. A Produto subtype carries dose, value
 * and unit text, and a one-column year holder returns its text from ToString. The campaign's
 * ToString and DescricaoApresentacao both give the Cód: code - description text.
 */
using SQLite;
using System;

namespace com.pelnedex.crm.domain.campanhatroca
{
    public class CampanhaTroca
    {
        [PrimaryKey]
        [Column("IDCAMPANHATROCA")]
        public long IDCampanhaTroca { get; set; }

        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }

        [Column("CODIGO")]
        public int Codigo { get; set; }

        [Column("ANO")]
        public int Ano { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("ATIVO")]
        public bool Ativo { get; set; }

        [Column("IDPRODUTOTROCA")]
        public long IDProdutoTroca { get; set; }

        [Column("PRODUTOTROCA")]
        public string Produto_Descricao { get; set; }

        [Column("IDUNIDADEMEDIDABASE")]
        public long IDUnidadeDeMedidaBase { get; set; }

        [Column("IDUNIDADEMEDIDACOMERCIAL")]
        public long IDUnidadeDeMedidaComercial { get; set; }

        [Column("FATORCONVERSAO")]
        public decimal FatorConversao { get; set; }

        [Column("VALORTROCA")]
        public decimal ValorTroca { get; set; }

        [Column("USATABELADEPRECO")]
        public bool UsaTabelaDePreco { get; set; }

        [Column("IDTABELADEPRECO")]
        public long? IDTabelaDePreco { get; set; }

        [Column("DESCRICAO_TABELADEPRECO")]
        public string Descricao_TabelaDePreco { get; set; }

        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [Column("DATAULTIMAATUALIZACAO")]
        public DateTime? DataUltimaAtualizacao { get; set; }

        [Column("DATAVENCIMENTO")]
        public DateTime? DataVencimento { get; set; }

        /// <summary>
        /// The property name AlteraDose differs from its column ALTERADOSE, so raw SQL must use the
        /// column spelling.
        /// </summary>
        [Column("ALTERADOSE")]
        public bool AlteraDose { get; set; }

        /// <summary>
        /// Held as a decimal, not a bool, as are OCULTARVALORESSIMULACAOTROCA and CAMPANHADEGRAOS.
        /// </summary>
        [Column("PERMITEEDITARVALORPRODUTO")]
        public decimal PermiteEditarValorProduto { get; set; }

        [Column("OCULTARVALORESSIMULACAOTROCA")]
        public decimal OcultarValoresSimulacaoTroca { get; set; }

        [Column("IDCONDICAODEPAGAMENTO")]
        public long? IDCondicaoDePagamento { get; set; }

        /// <summary>
        /// This read-only text is rebuilt on each read: Codigo 7 and Descricao Milho give Cód: 7 -
        /// Milho, and a null Descricao leaves just Cód: 7 - .
        /// </summary>
        public string DescricaoApresentacao { get { return string.Format("Cód: {0} - {1}", this.Codigo, this.Descricao); } }

        [Column("QTDEMINIMAPRODUTOS")]
        public int? QtdeMinimaProdutos { get; set; }
        [Column("QTDEDIASCAMPANHAABERTA")]
        public int? QtdeDiasCampanhaAberta { get; set; }
        [Column("QTDESACASPORCAMPANHA")]
        public decimal? QtdeSacasPorCampanha { get; set; }
        [Column("ARREDONDARQUANTIDADE")]
        public bool ArredondarQuantidade { get; set; }
        [Column("ARREDONDARTOTAL")]
        public bool ArredondarTotal { get; set; }
        [Column("ARREDONDARUNIDADEMEDIDABASE")]
        public bool ArredondarUnidadeMedidaBase { get; set; }
        [Column("ARREDONDARUNIDADEMEDIDABASEETOTAL")]
        public bool ArredondarUnidadeMedidaBaseETotal { get; set; }
        [Column("CAMPANHADEGRAOS")]
        public decimal CampanhaDeGraos { get; set; }
        /// <summary>
        /// Defaults to 1 for objects built in code.
        /// </summary>
        [Column("TIPOCAMPANHAINSUMO")]
        public decimal TipoCampanhaInsumo { get; set; } = 1;

        /// <summary>
        /// Both decimal-place counts default to 2, and the currency text defaults to REAL, for
        /// objects built in code.
        /// </summary>
        [Column("CASASDECIMAIS_VALORCOMERCIAL")]
        public int CasasDecimais_ValorComercial { get; set; } = 2;

        [Column("MOEDA")]
        public string Moeda { get; set; } = "REAL";

        [Column("CASASDECIMAIS")]
        public int CasasDecimais { get; set; } = 2;

        public override string ToString()
        {
            return DescricaoApresentacao;
        }
    }

    /// <summary>
    /// Holds the year as text, unlike the int Ano of CampanhaTroca, and ToString returns it
    /// unchanged.
    /// </summary>
    public class Ano
    {
        [Column("ANO")]
        public string ano { get; set; }

        public override string ToString()
        {
            return ano;
        }
    }

    /// <summary>
    /// One product in a campaign, joined to CampanhaTroca through IDCampanhaTroca, with a non-null
    /// dose and value.
    /// </summary>
    public class ItemCampanhaTroca
    {
        [PrimaryKey]
        [Column("IDITEMCAMPANHATROCA")]
        public long IDItemCampanhaTroca { get; set; }

        [Column("IDCAMPANHATROCA")]
        public long IDCampanhaTroca { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("DOSE")]
        public decimal Dose { get; set; }

        [Column("VALOR")]
        public decimal Valor { get; set; }
    }

    /// <summary>
    /// Adds campaign columns to Produto. Its Dose is nullable, unlike ItemCampanhaTroca.Dose, so a
    /// product row may come without a dose.
    /// </summary>
    public class ProdutoTroca : com.pelnedex.crm.domain.produto.Produto 
    {
        [Column("DOSE")]
        public decimal? Dose { get; set; }

        [Column("VALOR")]
        public decimal Valor { get; set; }

        [Column("SIGLA_VENDA")]
        public string Sigla_Venda { get; set; }

        [Column("UNIDADEMEDIDAQUANTIDADE")]
        public string UnidadeMedidaQuantidade { get; set; }
    }

    
}
