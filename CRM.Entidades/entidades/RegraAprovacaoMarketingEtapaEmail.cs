using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETINGETAPAEMAIL")]
    public class RegraAprovacaoMarketingEtapaEmail : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETINGETAPAEMAIL")]
        public long IDRegraAprovacaoMarketingEtapaEmail { get; set; }
    }
}
