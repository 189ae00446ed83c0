using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("CONTRATOFUTURO")]
    public class ContratoFuturo : SyncEntity
    {
        [Key] [Column("IDCONTRATOFUTURO")]
        public long IDContratoFuturo { get; set; }
    }
}
