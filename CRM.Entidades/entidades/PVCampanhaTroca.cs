using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCAMPANHATROCA")]
    public class PVCampanhaTroca : SyncEntity
    {
        [Key] [Column("IDPVCAMPANHATROCA")]
        public long IDPVCampanhaTroca { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DATAHORAFIMVIGENCIA")]
        public DateTime? DataHoraFimVigencia { get; set; }
        [Column("DATAHORAINICIOVIGENCIA")]
        public DateTime? DataHoraInicioVigencia { get; set; }
        [Column("EXIBEMOEDAPOR")]
        public PVCampanhaTrocaExibeMoedaPor ExibeMoedaPor { get; set; }
        [Column("EXIBIRVALORESMOEDA")]
        public bool ExibirValoresMoeda { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }
        [Column("IDPVMOEDA")]
        public long? IDPVMoeda { get; set; }
        [NotMapped]
        public long IDPVTipoDeNegociacao { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [NotMapped]
        public string Nome { get; set; }
        /// <summary>Product group the exchange campaign is for (narrows the crop-plan lookup of the item screen).</summary>
        [NotMapped]
        public string GrupoProduto { get; set; }
        [Column("QUANTIDADECASASQTDTOTALENTREGA")]
        public int QuantidadeCasasQTDTotalEntrega { get; set; }
        [Column("SOLICITAARMAZENAGEM")]
        public bool? SolicitaArmazenagem { get; set; }
        [Column("SOLICITAFRETEGRAOARMAZEM")]
        public PVCampanhaTrocaSolicitaFreteGraoArmazem SolicitaFreteGraoArmazem { get; set; }
        [Column("SOLICITALOCALENTREGAPRODUCAO")]
        public bool SolicitaLocalEntregaProducao { get; set; }
        [Column("SOLICITAMODALIDADE")]
        public PVCampanhaTrocaSolicitaModalidade SolicitaModalidade { get; set; }
        [Column("SOLICITAPOSICAO")]
        public PVCampanhaTrocaSolicitaPosicao SolicitaPosicao { get; set; }
        public override string ToString() => Nome;
    }
}
