using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A crop-season payment plan an order line may follow.</summary>
    [Table("PVPLANODEPAGAMENTO")]
    public class PVPlanoDePagamento : SyncEntity
    {
        public string AgruparPorVencimento { get; set; }
        public string CodigoPlano { get; set; }
        public string ComissaoFinanceira { get; set; }
        public DateTime DataPosicao { get; set; }
        public string GTIN { get; set; }
        [Key]
        public long IDPVPlanoDePagamento { get; set; }
        public long IDPVProduto { get; set; }
        public PVTipoAplicacaoDocCobranca IDPVTipoAplicacaoDocCobranca { get; set; }
        public long IDPVTipoDocCobranca { get; set; }
        [NotMapped]
        public List<object> IDsPVPlanoDePagamentoAgrupado { get; set; }
        public string PVItemDeCobrancaAutomatica { get; set; }
        public decimal PercentualAbono { get; set; }
        public decimal PercentualConvenioCalculado { get; set; }
        public decimal PercentualDescontoConvenio { get; set; }
        public decimal PercentualFuturosCalculado { get; set; }
        public decimal PercentualJurosPorReserva { get; set; }
        public decimal PercentualMaisBasisCalculado { get; set; }
        public decimal PercentualMaisParidadeCalculado { get; set; }
        public decimal PercentualSobreCotacao { get; set; }
        public decimal PercentualTaxaJurosConvenio { get; set; }
        public bool PermiteAlterarTabelaDePreco { get; set; }
        public bool PermiteEditarValorDesconto { get; set; }
        public bool PermiteEditarValorGrao { get; set; }
        public bool PermiteEditarValorTaxa { get; set; }
        public decimal Preco { get; set; }
        public decimal QuantidadeBase { get; set; }
        public PVTipoDePlanoDePagamentoEnum TipoDePlano { get; set; }
        public bool? TrataValoresIndependentesDaNegociacaoDoPedido { get; set; }
        /// <summary>The crop season the plan belongs to.</summary>
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
    }
}
