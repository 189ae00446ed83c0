using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("POMARKETINGBLOQUEIOETAPAAPROVACAO")]
    public class POMarketingBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDPOMARKETINGBLOQUEIOETAPAAPROVACAO")]
        public long IDPOMarketingBloqueioEtapaAprovacao { get; set; }
    }
}
