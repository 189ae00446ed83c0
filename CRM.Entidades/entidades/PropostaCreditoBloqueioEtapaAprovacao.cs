using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOBLOQUEIOETAPAAPROVACAO")]
    public class PropostaCreditoBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOBLOQUEIOETAPAAPROVACAO")]
        public long IDPropostaCreditoBloqueioEtapaAprovacao { get; set; }
    }
}
