using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA")]
    public class PVCondicaoPagamentoTipoDocumentoCobranca : SyncEntity
    {
        [Key] [Column("IDPVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA")]
        public long IDPVCondicaoPagamentoTipoDocumentoCobranca { get; set; }
        [Column("IDPVCONDICAOPAGAMENTO")]
        public long? IDPVCondicaoPagamento { get; set; }
        [Column("IDPVTIPODOCUMENTOCOBRANCA")]
        public long? IDPVTipoDocumentoCobranca { get; set; }
    }
}
