using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CIDADEREGIAO")]
    public class Cidaderegiao : SyncEntity
    {
        [Key] [Column("IDCIDADEREGIAO")]
        public long IDCidaderegiao { get; set; }
    }
}
