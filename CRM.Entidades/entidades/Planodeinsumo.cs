using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("PLANODEINSUMO")]
    public class Planodeinsumo : SyncEntity
    {
        [Key] [Column("IDPLANODEINSUMO")]
        public long IDPlanodeinsumo { get; set; }
    }
}
