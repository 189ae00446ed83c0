using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    /// <summary>A kind of irrigation pivot (its name says the effective area, as "Centrais - Área efetiva 85%").</summary>
    [Table("PIVOTIPO")]
    public class Pivotipo : SyncEntity
    {
        [Key] [Column("IDPIVOTIPO")]
        public long IDPivotipo { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
    }
}
