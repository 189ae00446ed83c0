using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA")]
    public class PVCondicaoPagamentoTipoDocumentoCobranca : SyncEntity
    {
        [Key] [Column("IDPVCONDICAOPAGAMENTOTIPODOCUMENTOCOBRANCA")]
        public long IDPVCondicaoPagamentoTipoDocumentoCobranca { get; set; }
    }
}
