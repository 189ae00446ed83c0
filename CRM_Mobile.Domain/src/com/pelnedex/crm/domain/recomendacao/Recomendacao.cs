using System;
using SQLite;

namespace com.pelnedex.crm.domain.recomendacao
{
    /// <summary>
    /// Product recommendation made on a visit for a field, crop season and variety.
    /// </summary>
    public class Recomendacao
    {
        [PrimaryKey, Column("IDRECOMENDACAO")]
        public long? idRecomendacao { get; set; }

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }

        [Column("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }

        [Column("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        [Column("IDTALHAO")]
        public long? idTalhao { get; set; }

        [Column("IDTALHAOFISICO")]
        public long? idTalhaoFisico { get; set; }

        [Column("IDSAFRA")]
        public long? idSafra { get; set; }

        [Column("IDVARIEDADE")]
        public long? idVariedade { get; set; }

        [Column("IDPRODUTO")]
        public long? idProduto { get; set; }

        [Column("IDCLASSEPRODUTO")]
        public long? idClasseProduto { get; set; }

        [Column("IDOCORRENCIAIDENTIFICADA")]
        public long? idOcorrenciaIdentificada { get; set; }

        [Column("DATARECOMENDACAO")]
        public DateTime dataRecomendacao { get; set; }

        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }

        [Column("IDUNIDADEMEDIDA")]
        public long? idUnidadeMedida { get; set; }

        [Column("AREA")]
        public decimal area { get; set; }

        [Column("IDUNIDADEMEDIDAAREA")]
        public long? idUnidadeMedidaArea { get; set; }

        [Column("IDUNIDADEMEDIDAQTDEST")]
        public long? idUnidadeMedidaQtDest { get; set; }

        [Column("CAPACIDADETANQUE")]
        public decimal? capacidadeTanque { get; set; }

        [Column("VAZAOTANQUE")]
        public decimal? vazaoTanque { get; set; }

        [Column("MODOAPLICACAO")]
        public string modoAplicacao { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long? IDFluxoDeAtividadeAcompanhamento { get; set; }

        [Column("IDFLUXODEATIVIDADEETAPA")]
        public long? IDFluxoDeAtividadeEtapa { get; set; }

        [Column("PARCEIRO_DESCRICAO")]
        public string parceiro_descricao { get; set; }

        [Column("PROPRIEDADE_DESCRICAO")]
        public string propriedade_descricao { get; set; }

        [Column("TALHAO_DESCRICAO")]
        public string talhao_descricao { get; set; }

        [Column("TALHAOFISICO_DESCRICAO")]
        public string talhaoFisico_descricao { get; set; }

        [Column("SAFRA_DESCRICAO")]
        public string safra_descricao { get; set; }

        [Column("VARIEDADE_DESCRICAO")]
        public string variedade_descricao { get; set; }

        [Column("PRODUTO_DESCRICAO")]
        public string produto_descricao { get; set; }

        [Column("CLASSEPRODUTO_DESCRICAO")]
        public string classeProduto_descricao { get; set; }

        [Column("UNIDADEMEDIDA_DESCRICAO")]
        public string unidadeMedida_descricao { get; set; }

        [Column("UNIDADEMEDIDAAREA_DESCRICAO")]
        public string unidadeMedidaArea_descricao { get; set; }

        [Column("UNIDADEMEDIDA_DESCRICAOQTDEST")]
        public string unidadeMedida_descricaoQtDest { get; set; }

        [Ignore]
        public bool novo { get; set; }

        [Ignore]
        public bool alterado { get; set; }

        [Ignore]
        public bool excluido { get; set; }
    }
}
