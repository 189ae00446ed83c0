/*
 * Holds one crop-survey row for SQLite-net, keyed by a nullable idVistoria. Most lookups appear
 * twice, as an id and a text column beside it, for stage, development, uniformity, stand, plot,
 * season, property and units, so a row carries its own labels. Several decimals record yield from
 * different angles, and percentualDePerda and produtividadeAnterior have no Column attribute.
 * Planting, flowering and harvest dates are nullable DateTime values, a list holds image
 * occurrences, and the bools novo, excluido and alterado close the class.
 */
using System;
using System.Collections.Generic;
using SQLite;
using com.pelnedex.crm.domain.ocorrenciavistoriaimagem;

namespace com.pelnedex.crm.domain.vistoria
{
    public class Vistoria
    {
        /// <summary>
        /// The key is nullable, and Update and Delete find the row by it; a null idVistoria matches
        /// no stored row, because in SQL a comparison with NULL is never true.
        /// </summary>
        [PrimaryKey]
        [Column("IDVISTORIA")]
        public long? idVistoria { get; set; }
        /// <summary>
        /// Reads the same IDESTAGIO column that Estadio.idEstadio maps, and estagio holds that
        /// stage's text.
        /// </summary>
        [Column("IDESTAGIO")]
        public long? idEstagio { get; set; }
        [Column("ESTAGIO")]
        public string estagio { get; set; }
        [Column("IDDESENVOLVIMENTO")]
        public long? idDesenvolvimento { get; set; }
        [Column("DESENVOLVIMENTO")]
        public string desenvolvimento { get; set; }
        [Column("IDUNIFORMIDADE")]
        public long? idUniformidade { get; set; }
        [Column("UNIFORMIDADE")]
        public string uniformidade { get; set; }
        [Column("CODIGO")]
        public decimal? codigo { get; set; }   
        [Column("OBSERVACAO")]
        public string observacao { get; set; }
        /// <summary>
        /// Kept apart from the PRODUTIVIDADEPREVISTA column mapped to produtividadePrevista below;
        /// the two properties are independent.
        /// </summary>
        [Column("PREVISAOPRODUTIVIDADE")]
        public decimal previsaoProdutividade { get; set; }
        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }
        [Column("IDTALHAO")]
        public long? idTalhao { get; set; }
        [Column("TALHAO")]
        public string talhao { get; set; }
        [Column("IDSTAND")]
        public long? idStand { get; set; }
        [Column("STANDDESCRICAO")]
        public string standDescricao { get; set; }
        [Column("IDSAFRA")]
        public long idSafra { get; set; }
        [Column("SAFRA")]
        public string safra { get; set; }
        [Column("IDPROPRIEDADE")]
        public long idPropriedade { get; set; }
        [Column("PROPRIEDADE")]
        public string propriedade { get; set; }
        [Column("AREA")]
        public decimal area { get; set; }
        /// <summary>
        /// A number kept apart from idStand, whose text sits in standDescricao, and its unit is
        /// given by idUnidadedeMedidaStand.
        /// </summary>
        [Column("STAND")]
        public decimal? stand { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? idUnidadedeMedidaArea { get; set; }
        [Column("UNIDADEMEDIDASIGLA")]
        public string unidadedeMedidaArea { get; set; }
        [Column("IDUNIDADEDEMEDIDAPROD")]
        public long? idUnidadedeMedidaProd { get; set; }
        [Column("UNIDADEDEMEDIDAPROD")]
        public string unidadedeMedidaProd { get; set; }
        [Column("IDUNIDADEDEMEDIDASTAND")]
        public long? idUnidadedeMedidaStand { get; set; }
        [Column("UNIDADEDEMEDIDASTAND")]
        public string unidadedeMedidaStand { get; set; }
        [Column("PRODUCAO")]
        public decimal producao { get; set; }
        [Column("PRODUTIVIDADETOTAL")]
        public decimal produtividadeTotal { get; set; }
        [Column("PRODUTIVIDADEPLANO")]
        public decimal produtividadePlano { get; set; }
        /// <summary>
        /// The property name differs from its PRODUTIVIDADE column, so raw queries must use the
        /// column name.
        /// </summary>
        [Column("PRODUTIVIDADE")]
        public decimal produtividadeDoProdutor { get; set; }

        /// <summary>
        /// Serve para apresentar dados na interface
        /// </summary>
        public decimal percentualDePerda { get; set; }
        [Column("PRODUTIVIDADEPREVISTA")]
        public decimal produtividadePrevista { get; set; }

        /// <summary>
        /// Serve para apresentar dados na interface
        /// </summary>
        public decimal produtividadeAnterior { get; set; } 
        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }
        /// <summary>
        /// SQLite-net stores this bool as an integer, 0 or 1.
        /// </summary>
        [Column("BLOQUEADO")]
        public bool bloqueado { get; set; }
        [Column("PREVISAOCOLHEITA")]
        public DateTime? previsaoColheita { get; set; }

        [Column("GERMINACAO")]
        public decimal germinacao { get; set; }

        [Column("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        [Column("PLANTASPORMETRO")]
        public decimal? PlantasPorMetro { get; set; }

        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }

        [Column("IDVARIEDADE")]
        public long? IDVariedade { get; set; }

        [Column("DATAINICIOPLANTIO")]
        public DateTime? DataInicioPlantio { get; set; }

        [Column("DATATERMINOPLANTIO")]
        public DateTime? DataTerminoPlantio { get; set; }

        [Column("ENFOLHAMENTO")]
        public long? Enfolhamento { get; set; }

        [Column("BIENALIDADE")]
        public long? Bienalidade { get; set; }

        [Column("DATAFLORADAPRINCIPAL")]
        public DateTime? DataFloradaPrincipal { get; set; }

        [Column("IDTIPODEPLANTIO")]
        public long? IDTipodeplantio { get; set; }

        /// <summary>
        /// Kept as a nullable integer code, not as text.
        /// </summary>
        [Column("CONDICOESCLIMATICAS")]
        public long? CondicoesClimaticas { get; set; }
        /// <summary>
        /// IDParceiro and CulturaPerene have no Column attribute, so SQLite-net names them after
        /// the properties.
        /// </summary>
        public long? IDParceiro { get; set; }
        public int? CulturaPerene { get; set; }

        /// <summary>
        /// Holds child objects instead of a single value and starts null until assigned, so readers
        /// check it before they iterate.
        /// </summary>
        public List<OcorrenciaVistoriaImagem> listVistoriaImagem { get; set; }

        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }

        /// <summary>
        /// novo, excluido and alterado are independent bools; nothing here keeps them from being
        /// true together.
        /// </summary>
        public bool novo { get; set; }
       
        public bool excluido { get; set; }

        public bool alterado { get; set; }
    }
}
