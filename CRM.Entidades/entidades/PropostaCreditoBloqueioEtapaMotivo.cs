using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITOBLOQUEIOETAPAMOTIVO")]
    public class PropostaCreditoBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITOBLOQUEIOETAPAMOTIVO")]
        public long IDPropostaCreditoBloqueioEtapaMotivo { get; set; }
    }
}
