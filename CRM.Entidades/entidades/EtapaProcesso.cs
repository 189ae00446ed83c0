using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("ETAPAPROCESSO")]
    public class EtapaProcesso : SyncEntity
    {
        [Key] [Column("IDETAPAPROCESSO")]
        public long IDEtapaProcesso { get; set; }
        [Column("APROVACAOHORIZONTAL")]
        public string Aprovacaohorizontal { get; set; }
        [Column("APROVACAOINDIVIDUAL")]
        public string Aprovacaoindividual { get; set; }
        [Column("APROVACAOPORVALOR")]
        public decimal? Aprovacaoporvalor { get; set; }
        [Column("ASSUNTOEMAIL")]
        public string Assuntoemail { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CONSIDERARMARGEMNEGATIVA")]
        public bool? ConsiderarMargemNegativa { get; set; }
        [Column("CONTEUDOEMAIL")]
        public string Conteudoemail { get; set; }
        [Column("DESCONTOMAXIMO")]
        public decimal? DescontoMaximo { get; set; }
        [Column("DESCONTOMINIMO")]
        public decimal? DescontoMinimo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("ETAPAOBRIGATORIA")]
        public string EtapaObrigatoria { get; set; }
        [Column("EXIBIRDETALHES")]
        public bool? Exibirdetalhes { get; set; }
        [Column("FAIXAFINAL")]
        public string FaixaFinal { get; set; }
        [Column("FAIXAINICIAL")]
        public string FaixaInicial { get; set; }
        [Column("IDCLASSEDEPRODUTO")]
        public long? IDClasseDeProduto { get; set; }
        [Column("IDPROCESSO")]
        public long? IDProcesso { get; set; }
        [Column("IDTIPONEGOCIACAOAPROVACAODIRETA")]
        public long? IDTipoNegociacaoAprovacaoDireta { get; set; }
        [Column("NOTIFICARTODOS")]
        public string Notificartodos { get; set; }
        [Column("OBSERVACAOOBRIGATORIA")]
        public string Observacaoobrigatoria { get; set; }
        [Column("ORDEM")]
        public int? Ordem { get; set; }
        [Column("REQUERAPROVACAO")]
        public bool? Requeraprovacao { get; set; }
        [Column("RESPONSAVELTECNICO")]
        public string Responsaveltecnico { get; set; }
        [Column("TIPOBLOQUEIO")]
        public int? Tipobloqueio { get; set; }
        [Column("VALORFINALLIMITECREDITOEXCEDIDO")]
        public decimal? ValorFinalLimiteCreditoExcedido { get; set; }
        [Column("VALORINICIALLIMITECREDITOEXCEDIDO")]
        public decimal? ValorInicialLimiteCreditoExcedido { get; set; }
        [Column("VALORFINALPEDIDOFAIXACOMISSAO")]
        public decimal? Valorfinalpedidofaixacomissao { get; set; }
        [Column("VALORINICIALPEDIDOFAIXACOMISSAO")]
        public decimal? Valorinicialpedidofaixacomissao { get; set; }
        [Column("VALORLIMITEAPROVACAO")]
        public decimal? Valorlimiteaprovacao { get; set; }
        [Column("VERIFICAPEDIDOTROCA")]
        public decimal? VerificaPedidoTroca { get; set; }
    }
}
