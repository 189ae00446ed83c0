using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVTIPODENEGOCIACAODOCUMENTOREFERENCIADO")]
    public class PVTipoDeNegociacaoDocumentoReferenciado : SyncEntity
    {
        [Key] [Column("IDPVTIPODENEGOCIACAODOCUMENTOREFERENCIADO")]
        public long IDPVTipoDeNegociacaoDocumentoReferenciado { get; set; }
        [NotMapped]
        public DateTime DataHoraCadastro { get; set; }
        [Column("IDPVTIPODENEGOCIACAO")]
        public long? IDPVTipoDeNegociacao { get; set; }
        [NotMapped]
        public long IDUsuarioCadastro { get; set; }
        [Column("IDDOCUMENTOREFERENCIADO")]
        public long? Iddocumentoreferenciado { get; set; }
        [Column("__TABLENAME")]
        public string __TableName { get; set; }
    }
}
