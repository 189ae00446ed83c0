using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REGRAETAPAEMAILACOMPANHAMENTO")]
    public class RegraEtapaEmailAcompanhamento : SyncEntity
    {
        [Key] [Column("IDREGRAETAPAEMAILACOMPANHAMENTO")]
        public long IDRegraEtapaEmailAcompanhamento { get; set; }
    }
}
