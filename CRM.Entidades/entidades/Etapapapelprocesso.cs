using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ETAPAPAPELPROCESSO")]
    public class Etapapapelprocesso : SyncEntity
    {
        [Key] [Column("IDETAPAPAPELPROCESSO")]
        public long idetapapapelprocesso { get; set; }
    }
}
