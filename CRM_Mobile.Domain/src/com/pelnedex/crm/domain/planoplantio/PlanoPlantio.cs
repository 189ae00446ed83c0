/*
 * Describes one field planting plan: a field on a property in a crop season, with spacing, sowing
 * rate, expected yield and dates, seed invoice and lot data, and lessee details. Each property is
 * bound to a SQLite column by its attribute, and descriptions are stored beside their ids. Each
 * measured quantity carries its own unit id. A small companion class holds an area figure per
 * culture and season description.
 */
using com.pelnedex.crm.domain.croqui;
using System;

namespace com.pelnedex.crm.domain.planoplantio
{
    public class PlanoPlantio
    {

        /// <summary>
        /// This property is bound to the IDTALHAO column, while idTalhao below is bound to
        /// IDTALHAOFISICO. The property names and column names therefore do not line up, and
        /// queries must follow the column names.
        /// </summary>
        [SQLite.ColumnAttribute("IDTALHAO")]
        public long idPlanoPlantio { get; set; }

        [SQLite.ColumnAttribute("IDPROPRIEDADE")]
        public long idPropriedade { get; set; }

        [SQLite.ColumnAttribute("AREA")]
        public decimal area { get; set; }

        [SQLite.ColumnAttribute("ESPACAMENTO")]
        public decimal? espacamento { get; set; }

        [SQLite.ColumnAttribute("ESPACAMENTONALINHA")]
        public decimal? espacamentoNaLinha { get; set; }

        [SQLite.ColumnAttribute("SEMEADURA")]
        public decimal? semeadura { get; set; }

        [SQLite.ColumnAttribute("PRODUTIVIDADEPREVISTA")]
        public decimal produtividadePrevista { get; set; }

        [SQLite.ColumnAttribute("IDTIPODEPLANTIO")]
        public long? idTipoPlantio { get; set; }

        /// <summary>
        /// With no column attribute, sqlite-net maps this to a column named tipoPlantio_descricao.
        /// talhao_descricao and idAtendimento are mapped the same way by their own names.
        /// </summary>
        public string tipoPlantio_descricao { get; set; }

        [SQLite.ColumnAttribute("IDVARIEDADE")]
        public long? idCultivar { get; set; }

        /// <summary>
        /// A bool stored as 0 or 1. The seed date, invoice, lot, quantity and sublot fields further
        /// down hold the seed details.
        /// </summary>
        [SQLite.ColumnAttribute("SEMENTE")]
        public bool semente { get; set; }

        [SQLite.ColumnAttribute("IDTALHAOFISICO")]
        public long idTalhao { get; set; }

        public string talhao_descricao { get; set; }

        public long? idAtendimento { get; set; }

        [SQLite.ColumnAttribute("IDSAFRA")]
        public long idSafra { get; set; }

        /// <summary>
        /// The field description from TALHAO_DESCRICAO lands here, not in talhao_descricao.
        /// ToString returns talhao_descricao instead, which is filled only when a query returns a
        /// column by that name or code sets it.
        /// </summary>
        [SQLite.ColumnAttribute("TALHAO_DESCRICAO")]
        public string descricao { get; set; }
 
        [SQLite.ColumnAttribute("OBSERVACAO")]
        public string observacao { get; set; }

        [SQLite.ColumnAttribute("DESCRICAO_SAFRA")]
        public string safra_descricao { get; set; }

        [SQLite.ColumnAttribute("DESCRICAO_PROPRIEDADE")]
        public string propriedade_descricao { get; set; }

        [SQLite.ColumnAttribute("DESCRICAO")]
        public string cultivar_descricao { get; set; }

        [SQLite.ColumnAttribute("SIGLA")]
        public string uma_sigla { get; set; }

        [SQLite.ColumnAttribute("PROGRAMADEUSO")]
        public bool programaDeUso { get; set; }

        [SQLite.ColumnAttribute("DATAPREVISTAPLANTIO")]
        public DateTime? dataPlantio { get; set; }

        [SQLite.ColumnAttribute("DATAPREVISTACOLHEITA")]
        public DateTime? dataColheita { get; set; }

        [SQLite.ColumnAttribute("DATAPREVISTAFLORADA")]
        public DateTime? dataFlorada { get; set; }

        [SQLite.ColumnAttribute("DATAVENCIMENTOSEMENTE")]
        public DateTime? dataVencimentoSemente { get; set; }

        [SQLite.ColumnAttribute("NUMERONOTAFISCALSEMENTE")]
        public string numeroNotaSemente { get; set; }

        [SQLite.ColumnAttribute("LOTESEMENTE")]
        public string loteSemente { get; set; }

        [SQLite.ColumnAttribute("QUANTIDADESEMENTE")]
        public decimal? quantidadeSemente { get; set; }

        [SQLite.ColumnAttribute("SUBLOTESEMENTE")]
        public string subloteSemente { get; set; }

        /// <summary>
        /// The lessee partner id is nullable, while idParceiro is not. The lessee's name is read
        /// from the NOME column into parceiroArrendatario_nome.
        /// </summary>
        [SQLite.ColumnAttribute("IDPARCEIROARRENDATARIO")]
        public long? idParceiroArrendatario { get; set; }

        [SQLite.ColumnAttribute("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [SQLite.ColumnAttribute("NOME")]
        public string parceiroArrendatario_nome { get; set; }

        [SQLite.ColumnAttribute("VALORARRENDAMENTO")]
        public decimal? valorArrendamento { get; set; }

        [SQLite.ColumnAttribute("QUANTIDADEDAPRODUCAO")]
        public decimal? quantidadeProducao { get; set; }

        [SQLite.ColumnAttribute("PERCENTUALPRODUCAO")]
        public decimal? percentualProducao { get; set; }

        [SQLite.ColumnAttribute("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        /// <summary>
        /// Area, yield, sowing, sowing per area, spacing and production quantity each have their
        /// own unit id, so they may use different units. Nothing here converts between them.
        /// </summary>
        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDAAREA")]
        public long? idUnidadeDeMedidaArea { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDAPRODUTIVIDADE")]
        public long? idUnidadeDeMedidaProdutividade { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDASEMEADURA")]
        public long? idUnidadeDeMedidaSemeadura { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDASEMEADURAAREA")]
        public long? idUnidadeDeMedidaSemeaduraArea { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDAESPACAMENTO")]
        public long? idUnidadeDeMedidaEspacamento { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDAQTDPROD")]
        public long? idUnidadeDeMedidaQtdProd { get; set; }

        [SQLite.ColumnAttribute("NUMERO")]
        public int numero { get; set; }

        [SQLite.ColumnAttribute("UNIDADEMEDIDAPRODUCAO_DESC")]
        public string unidademedidaprod_descricao { get; set; }

        /// <summary>
        /// This linked sketch object carries no column or ignore attribute, like the novo, excluido
        /// and alterado flags below.
        /// </summary>
        public Croqui croqui { get; set; }

        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }

        [SQLite.ColumnAttribute("TO_STRING_TALHAO")]
        public string to_string_talhao { get; set; }

        /// <summary>
        /// Returns talhao_descricao as it stands, so the result is null whenever that property is
        /// unset.
        /// </summary>
        public override string ToString()
        {
            return talhao_descricao;
        }

    }

    /// <summary>
    /// A plain holder for an area figure by culture and season description, with no column
    /// attributes. When it is filled from a query, sqlite-net matches its properties to result
    /// columns by these names.
    /// </summary>
    public class AreaPlanoPlantio
    {
        public string cultura_descricao { get; set; }

        public string safra_descricao { get; set; }

        public decimal area { get; set; }
    }
}
