using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PROPOSTACREDITODOCUMENTO")]
    public class PropostaCreditoDocumento : SyncEntity
    {
        [Key] [Column("IDPROPOSTACREDITODOCUMENTO")]
        public long IDPropostaCreditoDocumento { get; set; }
    }
}
