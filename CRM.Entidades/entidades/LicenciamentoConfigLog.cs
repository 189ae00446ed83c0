using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("LICENCIAMENTOCONFIGLOG")]
    public class LicenciamentoConfigLog : SyncEntity
    {
        [Key] [Column("IDLICENCIAMENTOCONFIGLOG")]
        public long IDLicenciamentoConfigLog { get; set; }
    }
}
