using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FILTROPOLIVALENTE")]
    public class FiltroPolivalente : SyncEntity
    {
        [Key] [Column("IDFILTROPOLIVALENTE")]
        public long IDFiltroPolivalente { get; set; }
    }
}
