using System;
using SQLite;

namespace com.pelnedex.crm.domain.ocorrenciavistoria
{
    /// <summary>
    /// An occurrence ('O') or inspection event of a crop with the producer's productivity, and the
    /// productivity figures worked out from those events.
    /// </summary>
    public class OcorrenciaVistoria
    {
        [Column("TIPO")]
        public string Tipo { get; set; }

        [Column("ID")]
        public long? ID { get; set; }

        [Column("IDVINCULOIMOBILIARIO")]
        public long? IDVinculoImobiliario { get; set; }

        [Column("IDTALHAO")]
        public long? IDTalhao { get; set; }

        [Column("AREA")]
        public decimal? Area { get; set; }

        [Column("PRODUTIVIDADEDOPRODUTOR")]
        public decimal? ProdutividadeProdutor { get; set; }

        [Column("PRODUTIVIDADEPREVISTA")]
        public decimal? ProdutividadePrevista { get; set; }

        [Column("DATAULTIMAGERMINACAO")]
        public string DataUltimaGerminacao { get; set; }

        [Column("PREVISAOCOLHEITA")]
        public DateTime? PrevisaoColheita { get; set; }

        [Ignore]
        public decimal? AreaPlantio { get; set; }

        [Ignore]
        public decimal? ProdutividadeAnterior { get; set; }

        [Ignore]
        public decimal ProdutividadeAtual { get; set; }

        [Ignore]
        public decimal? ProdutividadeCalculada { get; set; }

        [Ignore]
        public decimal ProdutividadeTotal { get; set; }

        [Ignore]
        public decimal ProdutividadePlano { get; set; }

        [Ignore]
        public decimal VariacaoProdutividade { get; set; }
    }
}
