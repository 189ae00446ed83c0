using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("FORMULADOR_CALCULONUTRIENTE")]
    public class Formulador_CalculoNutriente : SyncEntity
    {
        [Key] [Column("IDFORMULADOR_CALCULONUTRIENTE")]
        public long IDFormulador_CalculoNutriente { get; set; }
        [Column("FORMULADO")]
        public string Formulado { get; set; }
        [Column("IDFORMULADOR_CALCULO")]
        public long? IDFormulador_Calculo { get; set; }
        [Column("NUTRIENTE")]
        public string Nutriente { get; set; }
        [Column("REQUISITADO")]
        public string Requisitado { get; set; }
    }
}
