using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO")]
    public class RegraAprovacaoMarketingEtapaPapelProcesso : SyncEntity
    {
        [Key] [Column("IDREGRAAPROVACAOMARKETINGETAPAPAPELPROCESSO")]
        public long IDRegraAprovacaoMarketingEtapaPapelProcesso { get; set; }
    }
}
