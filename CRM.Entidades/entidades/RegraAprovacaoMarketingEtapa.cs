using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETINGETAPA")]
    public class RegraAprovacaoMarketingEtapa : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETINGETAPA")]
        public long IDRegraAprovacaoMarketingEtapa { get; set; }
    }
}
