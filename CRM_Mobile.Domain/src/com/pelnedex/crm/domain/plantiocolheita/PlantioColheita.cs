/*
 * Holds a planting or harvest record in one shared SQLite row shape, with TIPO telling the two
 * apart. Plantio derives from it and sets that type in its constructor. The row carries field,
 * property, season, variety and unit ids with their descriptions, production and area figures, and
 * a harvest block of yield, area-to-harvest and delivery values. The check, update and novo
 * booleans are bound to columns as well, so they are written and read with the row.
 */
using com.pelnedex.crm.domain.colheita;
using System;
using System.Xml.Serialization;

namespace com.pelnedex.crm.domain.plantiocolheita
{
    public class PlantioColheita
    {
        [SQLite.ColumnAttribute("DATAINICIAL")]
        public DateTime? dataInicial { get; set; }

        [SQLite.ColumnAttribute("DATAFINAL")]
        public DateTime? dataFinal { get; set; }

        [SQLite.ColumnAttribute("IDATENDIMENTO")]
        public Nullable<long> idAtendimento{ get; set; }
        

        /// <summary>
        /// This non-nullable identifier has no primary key attribute, so sqlite-net does not treat
        /// it as the row key. Plantio also binds a nullable idPlantio to this same column.
        /// </summary>
        [SQLite.ColumnAttribute("IDPLANTIOCOLHEITA")]
        public long idPlantioColheita { get; set; }

        [SQLite.ColumnAttribute("TIPO")] //1 PLANTIO , 2 COLHEITA
        public int tipo { get; set; }

        [SQLite.ColumnAttribute("AREA")]
        public decimal? area { get; set; }

        [SQLite.ColumnAttribute("OBSERVACAO")]
        public string observacao { get; set; }

        /// <summary>
        /// The property is named for the cultivation plan but reads the IDTALHAO column.
        /// IDTalhaoFisico further down holds the physical field from IDTALHAOFISICO.
        /// </summary>
        [SQLite.ColumnAttribute("IDTALHAO")]
        public Nullable<long> idPlanoCultivo { get; set; }

        [SQLite.ColumnAttribute("IDPROPRIEDADE")]
        public Nullable<long> idPropriedade { get; set; }

        [SQLite.ColumnAttribute("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        [SQLite.ColumnAttribute("IDVARIEDADE")]
        public Nullable<long> idVariedade { get; set; }

        [SQLite.ColumnAttribute("VARIEDADE_DESC")]
        public string descricao_variedade { get; set; }

        [SQLite.ColumnAttribute("IDNIVELTECNOLOGICO")]
        public Nullable<long> idNivelTecnologico { get; set; }

        /// <summary>
        /// The season id is non-nullable, so an unset season is 0. Plantio's idSafraPlantio setter
        /// stores 0 here when it is given null.
        /// </summary>
        [SQLite.ColumnAttribute("IDSAFRA")]
        public long idSafra { get; set; }

        /// <summary>
        /// Production is non-nullable and defaults to 0, unlike the nullable area and the harvest
        /// figures.
        /// </summary>
        [SQLite.ColumnAttribute("PRODUCAO")]
        public decimal producao { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDAAREA")]
        public Nullable<long> idUnidadeDeMedidaArea { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDAPROD")]
        public Nullable<long> idUnidadeDeMedidaProd { get; set; }

        [SQLite.ColumnAttribute("PRODUTIVIDADEPREVISTA")]
        public decimal? produtividadePrevista { get; set; }

        [SQLite.ColumnAttribute("POTENCIALDECOMPRA")]
        public decimal? potencialDeCompra { get; set; }

        [SQLite.ColumnAttribute("IDTIPODEPLANTIO")]
        public Nullable<long>  idTipoDePlantio { get; set; }

        [SQLite.ColumnAttribute("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        [SQLite.ColumnAttribute("PARCEIRO_NOME")]
        public string parceiro_nome { get; set; }

        [SQLite.ColumnAttribute("TALHAO_DESC")]
        public string PlanoCultivo_descricao { set; get; }

        [SQLite.ColumnAttribute("PROPRIEDADE_DESC")]
        public string propriedade_descricao { get; set; }

        [SQLite.ColumnAttribute("SAFRA_DESC")]
        public string safra_descricao { get; set; }

        [SQLite.ColumnAttribute("UNIDADEMEDIDAAREA_DESC")]
        public string unidademedidaarea_descricao { get; set; }

        [SQLite.ColumnAttribute("UNIDADEMEDIDAPRODUCAO_DESC")]
        public string unidademedidaprod_descricao { get; set; }

        /// <summary>
        /// CHECK and UPDATE are SQL keywords, so any hand-written query naming these columns has to
        /// quote them.
        /// </summary>
        [SQLite.ColumnAttribute("CHECK")]
        public bool check { get; set; }

        [SQLite.ColumnAttribute("UPDATE")]
        public bool update { get; set; }

        [SQLite.ColumnAttribute("NOVO")]
        public bool novo { get; set; }

        /// <summary>
        /// The cultivable area is kept separate from area. Plantio.CarregarPropriedades turns it
        /// into invariant-culture text for the screen.
        /// </summary>
        [SQLite.ColumnAttribute("AREA_CULTIVAVEL")]
        public decimal? AreaCultivavel { get; set; }

        [SQLite.ColumnAttribute("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }

        [SQLite.ColumnAttribute("TALHAOFISICO_DESC")]
        public string TalhaoFisico_Descricao { get; set; }

        /*Colheita*/
        [SQLite.ColumnAttribute("PRODUTIVIDADECOLHEITA")]
        public decimal? ProdutividadeColheita { get; set; }

        [SQLite.ColumnAttribute("AREAACOLHER")]
        public decimal? AreaAColher { get; set; }

        [SQLite.ColumnAttribute("PRODUTIVIDADEAREAACOLHER")]
        public decimal? ProdutividadeAreaAColher { get; set; }

        [SQLite.ColumnAttribute("ENTREGAAREAACOLHER")]
        public decimal? EntregaAreaAColher { get; set; }

        /// <summary>
        /// By default sqlite-net stores an enum as its integer value, and null here means no value
        /// was set.
        /// </summary>
        [SQLite.ColumnAttribute("COLHEITAMULTIPLA")]
        public ColheitaMultiplaOuManualEnum? ColheitaMultipla { get; set; }

        [SQLite.ColumnAttribute("IDPARCEIROCONCORRENTE")]
        public Nullable<long> IDParceiroConcorrente { get; set; }
    }


    
}
