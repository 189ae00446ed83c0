using System;
using SQLite;

namespace com.pelnedex.crm.domain.talhao
{
    /// <summary>
    /// Field (TALHAO) of a property, with the crop planned on it when read for a season.
    /// </summary>
    public class Talhao
    {
        [PrimaryKey, Column("IDTALHAO")]
        public long idTalhao { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [SQLite.Ignore]
        public string nomeTalhao { get { return descricao; } set { descricao = value; } }

        [Column("AREA")]
        public decimal area { get; set; }

        [Column("AREACROQUI")]
        public decimal? areaCroqui { get; set; }

        [Column("CULTIVAVEL")]
        public decimal? cultivavel { get; set; }

        [Column("IDTIPODEAREA")]
        public long? idTipoDeArea { get; set; }

        [Column("TIPO_DESCRICAO")]
        public string tipo_descricao { get; set; }

        [Column("IDUNIDADEDEMEDIDA")]
        public long? idUnidadeDeMedida { get; set; }

        [Column("UMA_SIGLA")]
        public string uma_sigla { get; set; }

        [Column("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }

        [Column("PROPRIEDADE")]
        public string propriedade { get; set; }

        [Column("PROPRIEDADE_DESC")]
        public string propriedade_desc { get; set; }

        [Column("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        [Column("IDLOCAL")]
        public long? idLocal { get; set; }

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("IDSAFRA")]
        public long? idSafra { get; set; }

        [Column("SAFRA")]
        public string safra { get; set; }

        [Column("IDVARIEDADE")]
        public long? idVariedade { get; set; }

        [Column("CULTIVAR")]
        public string cultivar { get; set; }

        [Column("PRODUTIVIDADEPREVISTA")]
        public decimal? produtividadePrevista { get; set; }

        /// <summary>
        /// The expected productivity under the spelling the occurrence repository reads.
        /// </summary>
        [Ignore]
        public decimal? produtividadaePrevista { get { return produtividadePrevista; } }

        [Column("DATAPREVISTAPLANTIO")]
        public DateTime? dataPrevistaPlantio { get; set; }

        [Column("DATAPREVISTACOLHEITA")]
        public DateTime? dataPrevistaColheita { get; set; }
        public override string ToString() => descricao;
    }
}
