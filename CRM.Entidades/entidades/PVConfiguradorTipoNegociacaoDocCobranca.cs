using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.enums;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA")]
    public class PVConfiguradorTipoNegociacaoDocCobranca : SyncEntity
    {
        [Key] [Column("IDPVCONFIGURADORTIPONEGOCIACAODOCCOBRANCA")]
        public long IDPVConfiguradorTipoNegociacaoDocCobranca { get; set; }
        [Column("CHAVEERP")]
        public string ChaveErp { get; set; }
        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDPVCONFIGURADORTIPONEGOCIACAO")]
        public long IDPVConfiguradorTipoNegociacao { get; set; }
        [Column("IDPVTIPODOCUMENTOCOBRANCA")]
        public long IDPVTipoDocumentoCobranca { get; set; }
        [Column("IDUSUARIOCADASTRO")]
        public long IDUsuarioCadastro { get; set; }
        [Column("TIPOAPLICACAODOCCOBRANCA")]
        public PVTipoAplicacaoDocCobranca TipoAplicacaoDocCobranca { get; set; }
        [Column("TIPOREFERENCIACOBRANCA")]
        public int TipoReferenciaCobranca { get; set; }
    }
}
