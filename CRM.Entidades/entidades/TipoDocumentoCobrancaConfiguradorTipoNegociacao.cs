using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("TIPODOCUMENTOCOBRANCACONFIGURADORTIPONEGOCIACAO")]
    public class TipoDocumentoCobrancaConfiguradorTipoNegociacao : SyncEntity
    {
        [Key] [Column("IDTIPODOCUMENTOCOBRANCACONFIGURADORTIPONEGOCIACAO")]
        public long IDTipoDocumentoCobrancaConfiguradorTipoNegociacao { get; set; }
    }
}
