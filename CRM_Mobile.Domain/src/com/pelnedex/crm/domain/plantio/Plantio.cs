/*
 * Specializes the shared planting-or-harvest record for plantings. The constructor marks the row
 * as a planting, and the class adds variety, planting type, technology level and complement data.
 * It also adds alias properties and text forms of the areas, all of which sqlite-net skips.
 * Several properties here reuse column names of the base class, and some redeclare base properties
 * of the same name, hiding them.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.plantio
{
    public class Plantio : plantiocolheita.PlantioColheita
    {
        public Plantio()
            : base()
        {
            // The constructor runs before sqlite-net sets the columns of a loaded row, so a TIPO
            // value read from the table replaces this 1.
            this.tipo = 1;
        }

        /// <summary>
        /// This is bound to IDPLANTIOCOLHEITA, the same column as the inherited non-nullable
        /// idPlantioColheita, but this one is nullable.
        /// </summary>
        [SQLite.ColumnAttribute("IDPLANTIOCOLHEITA")]
        public long? idPlantio { get; set; }

        /// <summary>
        /// Redeclaring idVariedade with the same column hides the base property. Code holding the
        /// object as PlantioColheita reads the base value, and code holding it as Plantio reads
        /// this one. idNivelTecnologico, produtividadePrevista and novo hide base members the same
        /// way.
        /// </summary>
        [SQLite.ColumnAttribute("IDVARIEDADE")]
        public long? idVariedade { get; set; }

        [SQLite.ColumnAttribute("VARIEDADE")]
        public string variedade_descricao { get; set; }

        /// <summary>
        /// This shares IDTIPODEPLANTIO with the inherited idTipoDePlantio. Likewise,
        /// potencialCompra below shares POTENCIALDECOMPRA with the inherited potencialDeCompra.
        /// </summary>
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

        [SQLite.ColumnAttribute("PRODUTIVIDADEPREVISTA")]
        public decimal? produtividadePrevista { get; set; }

        [SQLite.ColumnAttribute("IDPLANTIOCOLHEITACOMPLEMENTO")]
        public long? IDPlantioColheitaComplemento { get; set; }

        /// <summary>
        /// The property is non-nullable and has no column attribute, so sqlite-net maps it by its
        /// own name and an unset value is 0.
        /// </summary>
        public long IdTalhaoFisicoPlanoCultivo { get; set; }

        [SQLite.ColumnAttribute("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }

        [SQLite.ColumnAttribute("PREVISAOCOLHEITA")]
        public DateTime? PrevisaoColheita { get; set; }

        [SQLite.ColumnAttribute("DATAHORAULTIMAATUALIZACAO")]
        public DateTime? DataHoraUltimaAtualizacao { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }

        /// <summary>
        /// The planting's complement (PLANTIOCOLHEITACOMPLEMENTO): sowing and flowering dates, row
        /// spacing, stand and stage, seeds and plants per metre, sowing kind, irrigation and
        /// insurance.
        /// </summary>
        [Column("DATASEMEADURA")]
        public DateTime? dataSemeadura { get; set; }

        [Column("DATAFLORADA")]
        public DateTime? dataFlorada { get; set; }

        [Column("ESPACAMENTOLINHA")]
        public string espacamento { get; set; }

        [Column("IDSTAND")]
        public long? idStand { get; set; }

        [Column("STAND_DESCRICAO")]
        public string standDescricao { get; set; }

        [Column("IDESTAGIO")]
        public long? idEstadio { get; set; }

        [Column("ESTADIO_DESCRICAO")]
        public string estadio { get; set; }

        [Column("SEMENTESPORMETRO")]
        public decimal? sementesMetro { get; set; }

        [Column("PLANTASPORMETRO")]
        public decimal? plantasMetro { get; set; }

        [Column("SEMEADURA")]
        public string semeadura { get; set; }

        [Column("IRRIGADO")]
        public bool? irrigado { get; set; }

        [Column("POSSUISEGURO")]
        public bool? possuiSeguro { get; set; }

        /// <summary>
        /// This is bound to IDTALHAO, the same column the inherited idPlanoCultivo uses.
        /// </summary>
        [Column("IDTALHAO")]
        public long? idTalhao { get; set; }

        [Column("IDCULTURA")]
        public long? IdCultura { get; set; }

        /// <summary>
        /// The ids under the names the planting screen uses.
        /// </summary>
        [Ignore]
        public long? idSafraPlantio { get { return idSafra; } set { idSafra = value ?? 0; } }

        /// <summary>
        /// This aliases this class's idTipoPlantio, not the inherited idTipoDePlantio, and
        /// idCultivar below aliases this class's idVariedade. idSafraPlantio above turns null into
        /// 0 on set, so setting it to null reads back as 0.
        /// </summary>
        [Ignore]
        public long? idTipoPlanio { get { return idTipoPlantio; } set { idTipoPlantio = value; } }

        [Ignore]
        public long? idCultivar { get { return idVariedade; } set { idVariedade = value; } }

        /// <summary>
        /// sqlite-net ignores this, so it is never stored and stays null after a load until code
        /// sets it.
        /// </summary>
        [Ignore]
        public talhao.Talhao talhao { get; set; }

        /// <summary>
        /// Device the planting was recorded on.
        /// </summary>
        [Ignore]
        public string idRfidDevice { get; set; }

        /// <summary>
        /// Planted area and cultivation-plan area as decimal text (invariant culture), filled by
        /// CarregarPropriedades.
        /// </summary>
        [Ignore]
        public string areaPlantio { get; set; }

        [Ignore]
        public string areaPlanoPlantio { get; set; }

        /// <summary>
        /// Fills the screen's text forms of the areas from the stored values (an area not given is
        /// empty text).
        /// </summary>
        public void CarregarPropriedades()
        {
            // Invariant culture keeps the dot as the decimal separator whatever the device
            // language: an area of 12.5 gives "12.5", and a null area gives empty text. These text
            // fields are not kept in step afterwards, so the method must run again whenever area
            // or AreaCultivavel changes.
            areaPlantio = area.HasValue ? area.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
            areaPlanoPlantio = AreaCultivavel.HasValue ? AreaCultivavel.Value.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
        }

    }
}
