using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PLANTIOCOLHEITA")]
    public class Plantiocolheita : SyncEntity
    {
        [Key] [Column("IDPLANTIOCOLHEITA")]
        public long idplantiocolheita { get; set; }
        [Column("AREA")] [SqliteDefault("0")]
        public decimal Area { get; set; }
        [Column("AREAACOLHER")]
        public decimal? AreaAColher { get; set; }
        [Column("COLHEITAMULTIPLA")]
        public string ColheitaMultipla { get; set; }
        [Column("DATAFINAL")]
        public DateTime? DataFinal { get; set; }
        [Column("DATAHORAULTIMAATUALIZACAO")]
        public DateTime? DataHoraUltimaAtualizacao { get; set; }
        [Column("DATAINICIAL")]
        public DateTime? DataInicial { get; set; }
        [Column("ENTREGAAREAACOLHER")]
        public decimal? EntregaAreaAColher { get; set; }
        [Column("IDATENDIMENTO")]
        public long? IDAtendimento { get; set; }
        [Column("IDNIVELTECNOLOGICO")]
        public long? IDNivelTecnologico { get; set; }
        [Column("IDPARCEIROCONCORRENTE")]
        public long? IDParceiroConcorrente { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? IDSafra { get; set; }
        [Column("IDTALHAO")]
        public long? IDTalhao { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }
        [Column("IDTIPODEPLANTIO")]
        public long? IDTipodeplantio { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? Idunidadedemedidaarea { get; set; }
        [Column("IDUNIDADEDEMEDIDAPROD")]
        public long? Idunidadedemedidaprod { get; set; }
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }
        [Column("POTENCIALDECOMPRA")]
        public string PotencialDeCompra { get; set; }
        [Column("PREVISAOCOLHEITA")]
        public string PrevisaoColheita { get; set; }
        [Column("PRODUCAO")]
        public string Producao { get; set; }
        [Column("PRODUTIVIDADEAREAACOLHER")]
        public decimal? ProdutividadeAreaAColher { get; set; }
        [Column("PRODUTIVIDADECOLHEITA")]
        public decimal? ProdutividadeColheita { get; set; }
        [Column("PRODUTIVIDADEPREVISTA")]
        public decimal? ProdutividadePrevista { get; set; }
        [NotMapped]
        public Safra SafraEntidade { get; set; }
        [Column("TIPO")]
        public int? Tipo { get; set; }
        [Column("IDVARIEDADE")]
        public long? idvariedade { get; set; }
    }
}
