/*
 * Maps one payment-term row: code, description, maximum and average terms, charging-document
 * settings, anticipation discount and postponement surcharge with their calculation switches,
 * interest options and due-date rules. It also holds a product id and two surcharge values that
 * have no Column attributes, and listTabelaPreco holds price tables for the term. The ignored
 * idCondicaoDePagamento alias reads and writes idCondicaoPagamento, so both names always agree,
 * and the mapping ignores calculoFinanceiro. ToString returns the description.
 */
using System;
using System.Collections.Generic;
using SQLite;
using com.pelnedex.crm.domain.tabelapreco;

namespace com.pelnedex.crm.domain.condicaopagamento
{
    public class CondicaoDePagamento
    {
        [Column("IDCONDICAODEPAGAMENTO")]
        public long idCondicaoPagamento { get; set; }
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? idTipoDocumentoCobranca { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("CODIGO")]
        public int codigo { get; set; }
        [Column("PRAZOMAXIMO")]
        public int? prazoMaximo { get; set; }
        /// <summary>
        /// Se apenas uma região associada, utiliza esta variável.
        /// </summary>
        [Column("IDREGIAO")]
        public long? idRegiao { get; set; }
        /// <summary>
        /// Se documento de cobrança foi inserido identificado, único, utilizar esta variavel.
        /// </summary>
        [Column("DOCUMENTOCOBRANCAFIXO")]
        public bool documentoCobrancaFixo { get; set; }
        [Column("TOLERANCIADIASDEVENCIMENTO")]
        public int? toleranciaDiasVencimento { get; set; }
        [Column("NUMEROPARCELASFIXO")]
        public bool numeroParcelasFixo { get; set; }
        [Column("VALORPARCELASFIXO")]
        public bool valorParcelasFixo { get; set; }
        [Column("DESCONTODEANTECIPACAO")]
        public decimal? descontoAntecipacao { get; set; }
        /// <summary>
        /// Compound and commercial are separate switches, and nothing here stops both from being
        /// true.
        /// </summary>
        [Column("CALCULOCOMPOSTOANTECIPACAO")]
        public bool calculoCompostoAntecipacao { get; set; }
        [Column("CALCULOCOMERCIALANTECIPACAO")]
        public bool calculoComercialAntecipacao { get; set; }
        /// <summary>
        /// Defina se na a ccondição pagamento há acréscimo de postergação.
        /// </summary>
        [Column("ACRESCIMODEPOSTERGACAO")]
        public decimal? acrescimoPostergacao { get; set; }
        [Column("CALCULOCOMPOSTOPOSTERGACAO")]
        public bool calculoCompostoPostergacao { get; set; }
        [Column("TROCA")]
        public bool troca { get; set; }
        [Column("PRAZOMEDIO")]
        public decimal? prazoMedio { get; set; }
        [Column("PONTUALIDADEDESCONTO")]
        public bool pontualidadeDesconto { get; set; }
        [Column("PRAZOINICIALCOBRANCAJUROS")]
        public int? PrazoInicialCobrancaJuros { get; set; }
        [Column("REPROCESSARPRECOBASEVENCIMENTOS")]
        public bool ReprocessarPrecoBaseVencimentos { get; set; }
        [Column("PERMITENAOAPLICARJUROS")]
        public bool PermiteNaoAplicarJuros { get; set; }
        /// <summary>
        /// Branch ids are kept as one text value rather than a list, and this class does not split
        /// it.
        /// </summary>
        [Column("IDFILIAISESTOQUEVENCIDO")]
        public string idFiliaisEstoqueVencido { get; set; }
        /// <summary>
        /// A List property with no Ignore attribute, unlike the two members below that carry it.
        /// </summary>
        public List<TabelaDePreco> listTabelaPreco { get; set; }
        [Column("DIASDEVENCIMENTO")]
        public decimal? diasDeVencimento { get; set; }
        /// <summary>
        /// Unlike the nullable numeric settings, this date is not nullable, so an object built in
        /// code starts at DateTime.MinValue.
        /// </summary>
        [Column("DATAVENCIMENTOPRIMEIRAPARCELA")]
        public DateTime dataVencimentoPrimeiraParcela { get; set; }
        [Column("FINANCIAMENTOOBRIGATORIO")]
        public bool financiamentoObrigatorio { get; set; }
        /// <summary>
        /// Both interest switches default to true for objects built in code, while every other bool
        /// here starts false.
        /// </summary>
        [Column("JUROSSOBREPRAZOMEDIO")]
        public bool JurosSobrePrazoMedio { get; set; } = true;
        [Column("JUROSDISTRIBUIDOS")]
        public bool JurosDistribuidos { get; set; } = true;
        [Column("CALCULOPOSTERGACAONAOCALCULA")]
        public bool CalculoPostergacaoNaoCalcula { get; set; }
        [Column("VIGENTE")]
        public bool vigente { get; set; }
        [Column("OBRIGARTIPODEPAGAMENTO")]
        public bool ObrigarTipoDePagamento { get; set; }
        [Column("OBRIGARVENCIMENTO")]
        public bool ObrigarVencimento { get; set; }

        /// <summary>
        /// These three have no Column attribute, so their column names follow the property names.
        /// </summary>
        public long idProduto { get; set; }
        public decimal? acrescimoPostergacaoCondicao { get; set; }
        public decimal? acrescimoPostergacaoClasse { get; set; }

        /// <summary>
        /// The term's id under the name the pricing code uses.
        /// </summary>
        [Ignore]
        public long idCondicaoDePagamento { get { return idCondicaoPagamento; } set { idCondicaoPagamento = value; } }

        /// <summary>
        /// Financial calculation of this term for one price-list entry; set by the code that
        /// prices the entry.
        /// </summary>
        [Ignore]
        public CalculoFinanceiro calculoFinanceiro { get; set; }
        /// <summary>
        /// Returns descricao, so a null description gives null here.
        /// </summary>
        public override string ToString()
        {
            return this.descricao;
        }
    }
}
