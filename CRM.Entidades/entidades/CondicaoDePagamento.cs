using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONDICAODEPAGAMENTO")]
    public class CondicaoDePagamento : SyncEntity
    {
        [Key] [Column("IDCONDICAODEPAGAMENTO")]
        public long IDCondicaoDePagamento { get; set; }
        [Column("ACRESCIMODEPOSTERGACAO")]
        public string Acrescimodepostergacao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CALCULOPOSTERGACAONAOCALCULA")]
        public string CalculoPostergacaoNaoCalcula { get; set; }
        [Column("CALCULOCOMERCIALANTECIPACAO")]
        public string Calculocomercialantecipacao { get; set; }
        [Column("CALCULOCOMPOSTOANTECIPACAO")]
        public string Calculocompostoantecipacao { get; set; }
        [Column("CALCULOCOMPOSTOPOSTERGACAO")]
        public string Calculocompostopostergacao { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }
        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }
        [Column("DESCONTODEANTECIPACAO")]
        public decimal? Descontodeantecipacao { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("DOCUMENTOCOBRANCAFIXO")]
        public string Documentocobrancafixo { get; set; }
        [Column("FINANCIAMENTOOBRIGATORIO")]
        public string Financiamentoobrigatorio { get; set; }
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
        public string Numeroparcelasfixo { get; set; }
        [Column("OBRIGARTIPODEPAGAMENTO")]
        public string ObrigarTipoDePagamento { get; set; }
        [Column("OBRIGARVENCIMENTO")]
        public string ObrigarVencimento { get; set; }
        [Column("PERCENTUALCORRECAO")]
        public decimal? PercentualCorrecao { get; set; }
        [Column("PERMITENAOAPLICARJUROS")]
        public decimal? PermiteNaoAplicarJuros { get; set; }
        [Column("PONTUALIDADEDESCONTO")]
        public decimal? PontualidadeDesconto { get; set; }
        [Column("PRAZOINICIALCOBRANCAJUROS")]
        public decimal? PrazoInicialCobrancaJuros { get; set; }
        [Column("PRAZOMAXIMO")]
        public string Prazomaximo { get; set; }
        [Column("REPROCESSARPRECOBASEVENCIMENTOS")]
        public decimal? ReprocessarPrecoBaseVencimentos { get; set; }
        [Column("TOLERANCIADIASDEVENCIMENTO")]
        public string Toleranciadiasdevencimento { get; set; }
        [Column("TROCA")]
        public string Troca { get; set; }
        [Column("VALORPARCELASFIXO")]
        public decimal? Valorparcelasfixo { get; set; }
    }
}
