using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATO")]
    public class Contrato : SyncEntity
    {
        [Key] [Column("IDCONTRATO")]
        public long IDContrato { get; set; }
    }
}
