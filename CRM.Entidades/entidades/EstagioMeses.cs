using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("ESTAGIOMESES")]
    public class EstagioMeses : SyncEntity
    {
        [Key] [Column("IDESTAGIOMESES")]
        public long IDEstagioMeses { get; set; }
    }
}
