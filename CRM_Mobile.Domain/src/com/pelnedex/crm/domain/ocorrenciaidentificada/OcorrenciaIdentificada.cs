/*
 * Maps an identified field occurrence read from SQLite. Ids tie it to a crop season, property,
 * land link, service record, occurrence type, degenerative cause, plot and commitment level. It
 * records a specification, technical advice, loss and productivity figures, control need, area and
 * a blocked flag, along with joined description columns. Lists of images and sketch points and
 * areas are not mapped and are filled by other code. VariaveisOcorrencia groups nullable area,
 * productivity and harvest-date values with no SQLite mapping.
 */
using com.pelnedex.crm.domain.croqui;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.domain.ocorrenciaidentificada
{
    public class OcorrenciaIdentificada
    {
        [SQLite.Column("IDOCORRENCIAIDENTIFICADA")]
        public long idOcorrenciaIdentificada { get; set; }

        /// <summary>
        /// Not nullable, unlike the property, plot and service links below, so every row carries a
        /// season id, 0 by default.
        /// </summary>
        [SQLite.Column("IDSAFRA")]
        public long idSafra { get; set; }

        [SQLite.Column("IDPROPRIEDADE")]
        public Nullable<long> idPropriedade { get; set; }

        [SQLite.Column("IDVINCULOIMOBILIARIO")]
        public Nullable<long> idVinculoImobiliario { get; set; }

        [SQLite.Column("IDATENDIMENTO")]
        public Nullable<long> idAtendimento { get; set; }

        [SQLite.Column("IDTIPODEOCORRENCIA")]
        public Nullable<long> idTipoOcorrencia { get; set; }

        [SQLite.Column("IDOCORRENCIADEGENERATIVA")]
        public long idOcorrenciaDegenerativa { get; set; }

        /// <summary>
        /// Reads the IDTALHAO column, so queries must use that column name to filter on this
        /// property.
        /// </summary>
        [SQLite.Column("IDTALHAO")]
        public Nullable<long> idPlanoPlantio { get; set; }

        [SQLite.Column("IDNIVELDECOMPROMETIMENTO")]
        public Nullable<long> idNivelDeComprometimento { get; set; }

        [SQLite.Column("ESPECIFICACAO")]
        public string especificacao { get; set; }

        [SQLite.Column("RECOMENDACOESTECNICAS")]
        public string recomendacoesTecnicas { get; set; }

        /// <summary>
        /// The loss and productivity figures are nullable, so an unmeasured value stays null
        /// instead of 0.
        /// </summary>
        [SQLite.Column("PERCENTUALDEPERDA")]
        public Nullable<decimal> percentualDePerda { get; set; }

        [SQLite.Column("PRODUTIVIDADEDOPRODUTOR")]
        public Nullable<decimal> produtividadeProdutor { get; set; }

        [SQLite.Column("DATACADASTRO")]
        public Nullable<DateTime> dataCadastro { get; set; }
        [SQLite.Column("PRODUTIVIDADEPREVISTA")]
        public Nullable<decimal> produtividadePrevista { get; set; }
        [SQLite.Column("NECESSITACONTROLE")]
        public bool necessitaControle { get; set; }

        /// <summary>
        /// These text columns carry descriptions of the linked records read with the row; they are
        /// separate properties, so changing an id does not update them.
        /// </summary>
        [SQLite.Column("SAFRA")]
        public string safra_descricao { get; set; }
        [SQLite.Column("SIGLAPRODUTIVIDADE")]
        public string safra_siglaProdutividade { get; set; }

        [SQLite.Column("PROPRIEDADE")]
        public string propriedade_descricao { get; set; }

        /// <summary>
        /// Reads the TALHAO column, the description counterpart of idPlanoPlantio.
        /// </summary>
        [SQLite.Column("TALHAO")]
        public string planoPlantio_descricao { get; set; }

        [SQLite.Column("TIPODEOCORRENCIA")]
        public string tipoOcorrencia_descricao { get; set; }
        [SQLite.Column("OCORRENCIADEGENERATIVA")]
        public string ocorrenciaDegenerativa_descricao { get; set; }
        [SQLite.Column("NIVELDECOMPROMETIMENTO")]
        public string nivelComprometimento_descricao { get; set; }
        /// <summary>
        /// Not nullable, so a row with no stored area reads as 0.
        /// </summary>
        [SQLite.Column("AREA")]
        public decimal area { get; set; }

        [SQLite.Column("PRODUTIVIDADEANTERIOR")]
        public Nullable<decimal> produtividadeAnterior { get; set; }

        [SQLite.Column("BLOQUEADO")]
        public bool bloqueado { get; set; }

        [SQLite.Column("IDTALHAOFISICO")]
        public Nullable<long> IDTalhaoFisico { get; set; }

        [SQLite.Column("IDVARIEDADE")]
        public Nullable<long> IDVariedade { get; set; }

        /// <summary>
        /// The three lists have no column and stay null until other code fills them; both Croqui
        /// lists share one type and are told apart only by property.
        /// </summary>
        public List<OcorrenciaVistoriaImagem> listOcorrenciaVistoriaImagem { get; set; }

        public List<Croqui> listOcorrenciaIdentificadaPonto { get; set; }

        public List<Croqui> listAreasOcorrencia { get; set; }
        public Nullable<long> IDFluxoDeAtividadeAcompanhamento { get; set; }
    }

    /// <summary>
    /// Plain nullable values with no SQLite attributes, so each field stays null until code sets
    /// it.
    /// </summary>
    public class VariaveisOcorrencia
    {
        public Nullable<decimal> areaPlantio { get; set; }

        public Nullable<decimal> produtividade { get; set; }

        public Nullable<decimal> produtividadeAtual { get; set; }

        public Nullable<decimal> produtividadeAnterior { get; set; }
        
        public Nullable<decimal> produtividadeTotal { get; set; }

        public Nullable<DateTime> data_previsao_colheita { get; set; }

        public Nullable<decimal> variacaoProdutividade { get; set; }
    }
}
