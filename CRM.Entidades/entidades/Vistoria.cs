using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("VISTORIA")]
    public class Vistoria : SyncEntity
    {
        [Key] [Column("IDVISTORIA")]
        public long IDVistoria { get; set; }
        [Column("BIENALIDADE")]
        public long? Bienalidade { get; set; }
        [Column("CODIGO")]
        public decimal? Codigo { get; set; }
        [Column("CONDICOESCLIMATICAS")]
        public long? CondicoesClimaticas { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? DataCadastro { get; set; }
        [Column("DATAFLORADAPRINCIPAL")]
        public DateTime? DataFloradaPrincipal { get; set; }
        [Column("DATAINICIOPLANTIO")]
        public DateTime? DataInicioPlantio { get; set; }
        [Column("DATATERMINOPLANTIO")]
        public DateTime? DataTerminoPlantio { get; set; }
        [Column("DATA_VISTORIA")]
        public DateTime? Data_vistoria { get; set; }
        [Column("ENFOLHAMENTO")]
        public long? Enfolhamento { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDESTAGIO")]
        public long? IDEstagio { get; set; }
        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDSTAND")]
        public long? IDStand { get; set; }
        [Column("IDTALHAO")]
        public long? IDTalhao { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDTIPODEPLANTIO")]
        public long? IDTipodeplantio { get; set; }
        [Column("IDVARIEDADE")]
        public long? IDVariedade { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("IDDESENVOLVIMENTO")]
        public long? Iddesenvolvimento { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? Idunidadedemedidaarea { get; set; }
        [Column("IDUNIDADEDEMEDIDAPROD")]
        public long? Idunidadedemedidaprod { get; set; }
        [Column("IDUNIDADEDEMEDIDASTAND")]
        public long? Idunidadedemedidastand { get; set; }
        [Column("IDUNIFORMIDADE")]
        public long? Iduniformidade { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("PERCENTUALDEPERDA")]
        public decimal? PercentualDePerda { get; set; }
        [Column("PERCENTUALGERMINACAO")]
        public decimal? Percentualgerminacao { get; set; }
        [Column("PLANTASPORMETRO")]
        public decimal? PlantasPorMetro { get; set; }
        [Column("PREVISAOCOLHEITA")]
        public DateTime? PrevisaoColheita { get; set; }
        [Column("PREVISAOPRODUTIVIDADE")]
        public decimal? Previsaoprodutividade { get; set; }
        [Column("PRODUT_VISTORIA")]
        public string Produt_vistoria { get; set; }
        [Column("PRODUTIVIDADEANTERIOR")]
        public decimal? ProdutividadeAnterior { get; set; }
        [Column("PRODUTIVIDADEDOPRODUTOR")]
        public decimal? ProdutividadeDoProdutor { get; set; }
        [Column("PRODUTIVIDADEPREVISTA")]
        public decimal? ProdutividadePrevista { get; set; }
        [Column("VISTORIAS")]
        public string Vistorias { get; set; }
    }
}
