using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("RECOMENDACAO")]
    public class Recomendacao : SyncEntity
    {
        [Key] [Column("IDRECOMENDACAO")]
        public long idRecomendacao { get; set; }
        [Column("IDFLUXODEATIVIDADEACOMPANHAMENTO")]
        public long IDFluxoDeAtividadeAcompanhamento { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long? IDUnidadeDeMedida { get; set; }
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long? Idunidadedemedidaarea { get; set; }
        [NotMapped]
        public decimal area { get; set; }
        [Column("CAPACIDADETANQUE")]
        public decimal? capacidadeTanque { get; set; }
        [NotMapped]
        public string classeProduto_descricao { get; set; }
        [Column("DATARECOMENDACAO")]
        public DateTime dataRecomendacao { get; set; }
        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }
        [NotMapped]
        public long? idClasseProduto { get; set; }
        [Column("IDOCORRENCIAIDENTIFICADA")]
        public long? idOcorrenciaIdentificada { get; set; }
        [NotMapped]
        public long idParceiro { get; set; }
        [Column("IDPRODUTO")]
        public long idProduto { get; set; }
        [Column("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }
        [Column("IDSAFRA")]
        public long? idSafra { get; set; }
        [Column("IDTALHAO")]
        public long? idTalhao { get; set; }
        [Column("IDTALHAOFISICO")]
        public long? idTalhaoFisico { get; set; }
        [NotMapped]
        public long? idUnidadeMedida { get; set; }
        [NotMapped]
        public long idUnidadeMedidaArea { get; set; }
        [Column("IDUNIDADEMEDIDAQTDEST")]
        public long? idUnidadeMedidaQtDest { get; set; }
        [Column("IDVARIEDADE")]
        public long? idVariedade { get; set; }
        [Column("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }
        [Column("MODOAPLICACAO")]
        public string modoAplicacao { get; set; }
        [Column("OBSERVACAO")]
        public string observacao { get; set; }
        [NotMapped]
        public string parceiro_descricao { get; set; }
        [NotMapped]
        public string produto_descricao { get; set; }
        [NotMapped]
        public string propriedade_descricao { get; set; }
        [Column("QUANTIDADE")]
        public decimal quantidade { get; set; }
        [NotMapped]
        public string safra_descricao { get; set; }
        [Column("TALHAOFISICO_DESCRICAO")]
        public string talhaoFisico_descricao { get; set; }
        [NotMapped]
        public string talhao_descricao { get; set; }
        [Column("UNIDADEMEDIDAAREA_DESCRICAO")]
        public string unidadeMedidaArea_descricao { get; set; }
        [Column("UNIDADEMEDIDA_DESCRICAO")]
        public string unidadeMedida_descricao { get; set; }
        [Column("UNIDADEMEDIDA_DESCRICAOQTDEST")]
        public string unidadeMedida_descricaoQtDest { get; set; }
        [Column("VARIEDADE_DESCRICAO")]
        public string variedade_descricao { get; set; }
        [Column("VAZAOTANQUE")]
        public decimal? vazaoTanque { get; set; }
        [Column("AREA", TypeName = "NUMERIC")]
        public decimal? Area { get; set; }
    }
}
