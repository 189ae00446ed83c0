using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("OCORRENCIAIDENTIFICADA")]
    public class Ocorrenciaidentificada : SyncEntity
    {
        [Key] [Column("IDOCORRENCIAIDENTIFICADA")]
        public long IDOcorrenciaIdentificada { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATA_OCORRENCIA")]
        public DateTime? Data_ocorrencia { get; set; }
        [Column("ESPECIFICACAO")]
        public string Especificacao { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDOCORRENCIADEGENERATIVA")]
        public long? IDOcorrenciaDegenerativa { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTALHAO")]
        public long? IDTalhao { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDVARIEDADE")]
        public long? IDVariedade { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("IDNIVELDECOMPROMETIMENTO")]
        public long? Idniveldecomprometimento { get; set; }
        [Column("NECESSITACONTROLE")]
        public bool? NecessitaControle { get; set; }
        [Column("PERCENTUALDEPERDA")]
        public decimal? PercentualDePerda { get; set; }
        [Column("PRODUT_OI")]
        public string Produt_oi { get; set; }
        [Column("PRODUTIVIDADEANTERIOR")]
        public decimal? ProdutividadeAnterior { get; set; }
        [Column("PRODUTIVIDADEDOPRODUTOR")]
        public decimal? ProdutividadeDoProdutor { get; set; }
        [Column("PRODUTIVIDADEPREVISTA")]
        public decimal? ProdutividadePrevista { get; set; }
        [Column("RECOMENDACOESTECNICAS")]
        public string Recomendacoestecnicas { get; set; }
    }
}
