using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PCRESUMOTITULOS")]
    public class PCResumoTitulos : SyncEntity
    {
        [Key] [Column("IDPCRESUMOTITULOS")]
        public long IDPCResumoTitulos { get; set; }
    }
}
