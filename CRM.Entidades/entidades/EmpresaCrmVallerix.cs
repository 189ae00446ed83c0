using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("EMPRESACRMVALLERIX")]
    public class EmpresaCrmVallerix : SyncEntity
    {
        [Key] [Column("IDEMPRESACRMVALLERIX")]
        public long IDEmpresaCrmVallerix { get; set; }
    }
}
