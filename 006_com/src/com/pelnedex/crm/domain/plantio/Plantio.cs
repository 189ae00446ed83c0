using System;
using SQLite;

namespace com.pelnedex.crm.domain.plantio
{
    /// <summary>
    /// Planting record. It shares one column set with harvest rows, and the inherited tipo tells
    /// the two kinds apart.
    /// </summary>
    public class Plantio : plantiocolheita.PlantioColheita
    {
        public Plantio()
            : base()
        {
            // The base class reads tipo 1 as planting and 2 as harvest. Every Plantio therefore
            // starts as a planting row, and the parameterless constructor keeps that true for rows
            // SQLite-net builds on load.
            this.tipo = 1;
        }

        /// <summary>
        /// This maps to the same IDPLANTIOCOLHEITA column as the inherited idPlantioColheita. The
        /// two properties are separate values, so code that sets one does not set the other.
        /// </summary>
        [SQLite.ColumnAttribute("IDPLANTIOCOLHEITA")]
        public long? idPlantio { get; set; }

        /// <summary>
        /// This hides the inherited idVariedade. Code holding the object as PlantioColheita reads
        /// and writes the base property instead.
        /// </summary>
        [SQLite.ColumnAttribute("IDVARIEDADE")]
        public long? idVariedade { get; set; }

        [SQLite.ColumnAttribute("VARIEDADE")]
        public string variedade_descricao { get; set; }

        [SQLite.ColumnAttribute("IDTIPODEPLANTIO")]
        public long? idTipoPlantio { get; set; }

        [SQLite.ColumnAttribute("TIPODEPLANTIO")]
        public string tipoPlantio_descricao { get; set; }

        [SQLite.ColumnAttribute("IDNIVELTECNOLOGICO")]
        public long? idNivelTecnologico { get; set; }

        [SQLite.ColumnAttribute("NIVELTECNOLOGICO")]
        public string nivelTecnologico_descricao { get; set; }

        [SQLite.ColumnAttribute("POTENCIALDECOMPRA")]
        public decimal? potencialCompra { get; set; }

        /// <summary>
        /// This hides the inherited produtividadePrevista of the same column. Which one a caller
        /// sees depends on the static type it holds.
        /// </summary>
        [SQLite.ColumnAttribute("PRODUTIVIDADEPREVISTA")]
        public decimal? produtividadePrevista { get; set; }

        [SQLite.ColumnAttribute("IDPLANTIOCOLHEITACOMPLEMENTO")]
        public long? IDPlantioColheitaComplemento { get; set; }

        /// <summary>
        /// With no Column attribute, SQLite-net uses the property name. Being a non-nullable long,
        /// it reads 0 when never set.
        /// </summary>
        public long IdTalhaoFisicoPlanoCultivo { get; set; }

        [SQLite.ColumnAttribute("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }

        [SQLite.ColumnAttribute("PREVISAOCOLHEITA")]
        public DateTime? PrevisaoColheita { get; set; }

        [SQLite.ColumnAttribute("DATAHORAULTIMAATUALIZACAO")]
        public DateTime? DataHoraUltimaAtualizacao { get; set; }

        /// <summary>
        /// These flags have no Column attribute. novo also hides the base novo, which is mapped to
        /// NOVO.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }

    }
}
