/*
 * Describes an input plan for one partner, crop season, culture and property, stored as a single
 * SQLite row keyed by idPlanoDeInsumo. Descriptions are kept next to their ids so lists can show
 * them without joins. The planned inputs and origination entries are in-memory lists that
 * sqlite-net skips, so they are not part of the stored row. The novo, excluido, alterado and salvo
 * booleans record the row's edit state, and nothing in this class sets them.
 */
using System;
using System.Collections.Generic;
using SQLite;
using System.Xml.Serialization;
using com.pelnedex.crm.domain.insumoplanejado;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.Originacao;

namespace com.pelnedex.crm.domain.planodeinsumo
{
    public class PlanoDeInsumo
    {
          
        /// <summary>
        /// This is the only primary key among these entities, and sqlite-net uses it to match rows
        /// on Update and Delete. A second plain Insert with the same id fails on the key, while
        /// InsertOrReplace overwrites the existing row.
        /// </summary>
        [SQLite.PrimaryKeyAttribute]
        [SQLite.ColumnAttribute("IDPLANODEINSUMO")]
        public long idPlanoDeInsumo { get; set; }

        [SQLite.ColumnAttribute("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }
        
       [SQLite.ColumnAttribute("DATAATENDIMENTO")]
        public DateTime? DataAtendimento { get; set; }

        /// <summary>
        /// The property is non-nullable, so an object created without setting it holds 0 rather
        /// than null. IDCultura, area and volumeTON behave the same way.
        /// </summary>
        [SQLite.ColumnAttribute("IDUSUARIO")]
        public long IDUsuario { get; set; }

        [SQLite.ColumnAttribute("USUARIO")]
        public string Usuario { get; set; }

        [SQLite.ColumnAttribute("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        /// <summary>
        /// The property name and the column name differ here: parceiro_nome in code, PARCEIRO in
        /// the table, and likewise cultura_descricao reads CULTURA. Hand-written queries must use
        /// the column names.
        /// </summary>
        [SQLite.ColumnAttribute("PARCEIRO")]
        public string parceiro_nome { get; set; }

        [SQLite.ColumnAttribute("IDSAFRA")]
        public long? idSafra { get; set; }

        [SQLite.ColumnAttribute("SAFRA")]
        public string safra { get; set; }

        [SQLite.ColumnAttribute("SAFRA_DESCRICAO")]
        public string safra_descricao { get; set; }

        [SQLite.ColumnAttribute("DATALIMITEINSUMOS")]
        public DateTime? DataLimiteInsumos { get; set; }

        /// <summary>
        /// This flag is kept as an int rather than a bool like prestacaoServico. Code that tests it
        /// compares against a number, not true or false.
        /// </summary>
        [SQLite.ColumnAttribute("BLOQUEARINSUMOS")]
        public int BloquearInsumos { get; set; }

        [SQLite.ColumnAttribute("IDCULTURA")]
        public long IDCultura { get; set; }

        [SQLite.ColumnAttribute("CULTURA")]
        public string cultura_descricao { get; set; }

        [SQLite.ColumnAttribute("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        [SQLite.ColumnAttribute("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }

        [SQLite.ColumnAttribute("PROPRIEDADE")]
        public string propriedade_descricao { get; set; }

        [SQLite.ColumnAttribute("AREA")]
        public decimal area { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEDEMEDIDAAREA")]
        public long? idUnidadeMedidaArea { get; set; }

        [SQLite.ColumnAttribute("IDNIVELTECNOLOGICO")]
        public long? idNivelTecnologico { get; set; }

        [SQLite.ColumnAttribute("NIVELTEC_DESCRICAO")]
        public string nivelTec_descricao { get; set; }

        [SQLite.ColumnAttribute("IDTIPOPARCEIRO")]
        public long? idTipoParceiro { get; set; }

        [SQLite.ColumnAttribute("TIPOPARCEIRO_DESCRICAO")]
        public string TipoParceiro_descricao { get; set; }

        /// <summary>
        /// Purchase potential is held in local currency and in dollars, each with a total
        /// counterpart further down (potencialDeCompraTotal, PotencialdeCompraTotalDolar). All are
        /// nullable, so an unset value is null rather than zero, and any sum over them needs a null
        /// check.
        /// </summary>
        [SQLite.ColumnAttribute("POTENCIALDECOMPRA")]
        public decimal? potencialDeCompra { get; set; }

        [SQLite.ColumnAttribute("POTENCIALDECOMPRADOLAR")]
        public decimal? potencialCompraDolar { get; set; }

        [SQLite.ColumnAttribute("POTENCIALDECOMPRATOTAL")]
        public decimal? potencialDeCompraTotal { get; set; }

        [SQLite.ColumnAttribute("PRODUTIVIDADEPREVISTA")]
        public decimal? produtividadePrevista { get; set; }

        [SQLite.ColumnAttribute("PRODUTIVIDADEPREVISTATOTAL")]
        public decimal? produtividadePrevistaTotal { get; set; }

        [SQLite.ColumnAttribute("PRODUCAOFIDELIZADA")]
        public decimal? producaoFidelizada { get; set; }

        [SQLite.ColumnAttribute("FRETECIF")]
        public decimal? freteCif { get; set; }

        [SQLite.ColumnAttribute("METACIF")]
        public decimal? metaCif { get; set; }

        [SQLite.ColumnAttribute("METAFOB")]
        public decimal? metaFob { get; set; }

        [SQLite.ColumnAttribute("METATERCEIRO")]
        public decimal? metaTerceiro { get; set; }

        /// <summary>
        /// sqlite-net stores a bool as integer 0 or 1.
        /// </summary>
        [SQLite.ColumnAttribute("PRESTACAOSERVICO")]
        public bool prestacaoServico { get; set; }

        [SQLite.ColumnAttribute("QUANTIDADESERVICO")]
        public decimal? quantidadeServico { get; set; }

        [SQLite.ColumnAttribute("TAXASERVICO")]
        public decimal? taxaServico { get; set; }

        [SQLite.ColumnAttribute("OBSERVACAOSERVICO")]
        public string observacaoServico { get; set; }

        [SQLite.ColumnAttribute("UMA_SIGLA")]
        public string uma_sigla { get; set; }

        [SQLite.ColumnAttribute("IDUNIDADEMEDPRODUTIVIDADE")]
        public long? idUnidadeMedProdutividade { get; set; }

        [SQLite.ColumnAttribute("UNIDADEMEDIDAPRODUCAO_DESC")]
        public string unidademedidaprod_descricao { get; set; }

        [SQLite.ColumnAttribute("INSUMOPLANEJADO_VALOR")]
        public decimal? insumoPlanejado_valor { get; set; }

        [SQLite.ColumnAttribute("INSUMOPLANEJADO_VALORTOTAL")]
        public decimal? insumoPlanejado_valortotal { get; set; }

        /// <summary>
        /// This is a second purchase-potential column beside POTENCIALDECOMPRA. The two are
        /// separate properties, and nothing here keeps them in step.
        /// </summary>
        [SQLite.ColumnAttribute("POTENCIAL_COMPRA")]
        public decimal? potencial_compra { get; set; }

        [SQLite.ColumnAttribute("VOLUMETON")]
        public decimal volumeTON { get; set; }

        /// <summary>
        /// This property is neither attributed nor ignored, so sqlite-net binds it to a column of
        /// the same name. The check property below binds the same way to a column named check.
        /// </summary>
        public string NomenclaturaAreaPlanoSafra { get; set; }

        [SQLite.ColumnAttribute("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }

        [SQLite.ColumnAttribute("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [SQLite.ColumnAttribute("POTENCIALDECOMPRATOTALDOLAR")]
        public decimal? PotencialdeCompraTotalDolar { get; set; }

        [SQLite.ColumnAttribute("CODIGO")]
        public string Codigo { get; set; }

        [SQLite.ColumnAttribute("idlocal")]
        public long? IDLocal { get; set; }

        [SQLite.ColumnAttribute("idusuariocadastro")]
        public long? IDUsuarioCadastro { get; set; }

        [SQLite.ColumnAttribute("idfilial")]
        public long? IDFilial { get; set; }

        [SQLite.ColumnAttribute("datacadastro")]
        public DateTime? DataCadastro { get; set; }

        public bool? check { get; set; }

        /// <summary>
        /// sqlite-net ignores this list, so saving the plan does not store its items. After a load
        /// the list is null until other code fills it; listOriginacao behaves the same way.
        /// </summary>
        [SQLite.IgnoreAttribute]
        public List<InsumoPlanejado> listInsumoPlanejado { get; set; }

        [SQLite.IgnoreAttribute]
        public List<Originacao> listOriginacao { get; set; }

        /// <summary>
        /// These edit-state flags have no column attribute. Because they are not ignored,
        /// sqlite-net maps them to columns named novo, excluido, alterado and salvo.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
        public bool salvo { get; set; }
    }

}
