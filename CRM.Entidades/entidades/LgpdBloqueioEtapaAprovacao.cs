using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LGPDBLOQUEIOETAPAAPROVACAO")]
    public class LgpdBloqueioEtapaAprovacao : SyncEntity
    {
        [Key] [Column("IDLGPDBLOQUEIOETAPAAPROVACAO")]
        public long IDLgpdBloqueioEtapaAprovacao { get; set; }
    }
}
