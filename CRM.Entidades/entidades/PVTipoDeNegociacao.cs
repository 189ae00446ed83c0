using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTIPODENEGOCIACAO")]
    public class PVTipoDeNegociacao : SyncEntity
    {
        [Key] [Column("IDPVTIPODENEGOCIACAO")]
        public long IDPVTipoDeNegociacao { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("CATEGORIA")]
        public CategoriaTipoDeNegociacao Categoria { get; set; }
        [Column("CATEGORIAMAQUINARIOS")]
        public bool CategoriaMaquinarios { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("CODIGO")]
        public string Codigo { get; set; }
        [NotMapped]
        public PVConfiguradorTipoNegociacao ConfiguradorTipoNegociacao { get; set; }
        [Column("COTACAOMANUALDOPEDIDO")]
        public PVCotacaoManualDoPedido CotacaoManualDoPedido { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDGRUPOEMPRESARIAL")]
        public long? IDGrupoEmpresarial { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("NAOPERMITIRCOMPRASAVISTAPFPARCEIRO")]
        public bool NaoPermitirComprasAVistaPFParceiro { get; set; }
        [Column("PVCAMBIOECOMISSAO")]
        public PVCambioEComissao PVCambioEComissao { get; set; }
        [Column("RECALCULAPARCELA")]
        public bool RecalculaParcela { get; set; }
        [Column("TROCA")]
        public bool Troca { get; set; }
        [Column("UTILIZAFLAG")]
        public bool? Utilizaflag { get; set; }
        /// <summary>When the deal type applies the billing document to an order line.</summary>
        [Column("APLICACAODOCUMENTOCOBRANCA")]
        public PVTipoAplicacaoDocCobranca? AplicacaoDocumentoCobranca { get; set; }
        public override string ToString() => Descricao;
    }
}
