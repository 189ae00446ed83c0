using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONDICAOPAGAMENTO")]
    public class PVCondicaoPagamento : SyncEntity
    {
        [Key] [Column("IDPVCONDICAOPAGAMENTO")]
        public long IDPVCondicaoPagamento { get; set; }
        [Column("ANTECIPACAODESCONTO")]
        public decimal? Antecipacaodesconto { get; set; }
        [NotMapped]
        public long Codigo { get; set; }
        [Column("DATABASEMODALIDADE")]
        public int DataBaseModalidade { get; set; }
        [Column("DATABASEMODALIDADEENUM")]
        public ModalidadeDataBase DataBaseModalidadeEnum { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("MODALIDADEDOCALCULODEJUROS")]
        public ModalidadeDeCalculoDeJuros ModalidadeDoCalculoDeJuros { get; set; }
        [Column("NUMERODIASCARENCIA")]
        public int NumeroDiasCarencia { get; set; }
        [Column("ORDENACAOILIKE")]
        public string Ordenacaoilike { get; set; }
        [Column("PERMITEDIGITARVENCIMENTOPEDIDO")]
        public bool PermiteDigitarVencimentoPedido { get; set; }
        [Column("POSTECIPACAOACRESCIMO")]
        public string Postecipacaoacrescimo { get; set; }
        [NotMapped]
        public List<PVCondicaoPagamentoProdutoValorMinimo> ProdutosValorMinimo { get; set; }
        [Column("SOLICITAAVALISTA")]
        public SolicitaAvalista SolicitaAvalista { get; set; }
        [Column("TAXADEJUROS")]
        public decimal? TaxaDeJuros { get; set; }
        [Column("TIPOCALCULODIAS")]
        public TipoCalculoDiasEnum? TipoCalculoDias { get; set; }
        [Column("TIPOCALCULODIASENUM")]
        public TipoCalculoDias TipoCalculoDiasEnum { get; set; }
        [Column("TIPOCONDICAOPAGAMENTO")]
        public PVTipoCondicaoPagamento TipoCondicaoPagamento { get; set; }
        [Column("UTILIZADATACONTEXTOVENCIMENTO")]
        public bool UtilizaDataContextoVencimento { get; set; }
        [Column("UTILIZAVENCIMENTOFIXO")]
        public bool UtilizaVencimentoFixo { get; set; }
        [Column("VENCIMENTODIASUTEIS")]
        public PVCondicaoVencimentoDiasUteis VencimentoDiasUteis { get; set; }
        public override string ToString() => Descricao;
    }
}
