using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LGPDBLOQUEIOETAPAMOTIVO")]
    public class LgpdBloqueioEtapaMotivo : SyncEntity
    {
        [Key] [Column("IDLGPDBLOQUEIOETAPAMOTIVO")]
        public long IDLgpdBloqueioEtapaMotivo { get; set; }
    }
}
