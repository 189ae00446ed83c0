using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAODEPAGAMENTO")]
    public class CondicaoDePagamento : SyncEntity
    {
        [Key] [Column("IDCONDICAODEPAGAMENTO")]
        public long IDCondicaoDePagamento { get; set; }
        [Column("ACRESCIMODEPOSTERGACAO")]
        public decimal? Acrescimodepostergacao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CALCULOPOSTERGACAONAOCALCULA")]
        public bool? CalculoPostergacaoNaoCalcula { get; set; }
        [Column("CALCULOCOMERCIALANTECIPACAO")]
        public bool? Calculocomercialantecipacao { get; set; }
        [Column("CALCULOCOMPOSTOANTECIPACAO")]
        public bool? Calculocompostoantecipacao { get; set; }
        [Column("CALCULOCOMPOSTOPOSTERGACAO")]
        public bool? Calculocompostopostergacao { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CODIGO")]
        public int? Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCONTODEANTECIPACAO")]
        public decimal? Descontodeantecipacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DOCUMENTOCOBRANCAFIXO")]
        public bool? Documentocobrancafixo { get; set; }
        [Column("FINANCIAMENTOOBRIGATORIO")]
        public bool? Financiamentoobrigatorio { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDTIPODOCUMENTOCOBRANCA")]
        public long? IDTipoDocumentoCobranca { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("JUROSDISTRIBUIDOS")]
        public decimal? JurosDistribuidos { get; set; }
        [Column("JUROSSOBREPRAZOMEDIO")]
        public decimal? JurosSobrePrazoMedio { get; set; }
        [Column("NUMEROPARCELASFIXO")]
        public bool? Numeroparcelasfixo { get; set; }
        [Column("OBRIGARTIPODEPAGAMENTO")]
        public bool? ObrigarTipoDePagamento { get; set; }
        [Column("OBRIGARVENCIMENTO")]
        public bool? ObrigarVencimento { get; set; }
        [Column("PERCENTUALCORRECAO")]
        public decimal? PercentualCorrecao { get; set; }
        [Column("PERMITENAOAPLICARJUROS")]
        public bool? PermiteNaoAplicarJuros { get; set; }
        [Column("PONTUALIDADEDESCONTO")]
        public decimal? PontualidadeDesconto { get; set; }
        [Column("PRAZOINICIALCOBRANCAJUROS")]
        public decimal? PrazoInicialCobrancaJuros { get; set; }
        [Column("PRAZOMAXIMO")]
        public int? Prazomaximo { get; set; }
        [Column("REPROCESSARPRECOBASEVENCIMENTOS", TypeName = "NUMERIC")]
        public decimal? ReprocessarPrecoBaseVencimentos { get; set; }
        [Column("TOLERANCIADIASDEVENCIMENTO")]
        public int? Toleranciadiasdevencimento { get; set; }
        [Column("TROCA")]
        public bool? Troca { get; set; }
        [Column("VALORPARCELASFIXO")]
        public decimal? Valorparcelasfixo { get; set; }
    }
}
