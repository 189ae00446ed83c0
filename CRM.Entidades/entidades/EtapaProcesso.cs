using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ETAPAPROCESSO")]
    public class EtapaProcesso : SyncEntity
    {
        [Key] [Column("IDETAPAPROCESSO")]
        public long IDEtapaProcesso { get; set; }
    }
}
