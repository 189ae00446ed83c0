using CRM.Entidades.sincronizador;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_CALCULONUTRIENTE")]
    public class Formulador_CalculoNutriente : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_CALCULONUTRIENTE")]
        public long IDFormulador_CalculoNutriente { get; set; }
    }
}
