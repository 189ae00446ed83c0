using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("REFERENCIACOMERCIAL")]
    public class ReferenciaComercial : SyncEntity
    {
        [Key] [Column("IDREFERENCIACOMERCIAL")]
        public long IDReferenciaComercial { get; set; }
    }
}
