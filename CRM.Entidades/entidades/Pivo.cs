using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PIVO")]
    public class Pivo : SyncEntity
    {
        [Key] [Column("IDPIVO")]
        public long IDPivo { get; set; }
        [Column("MARCA")]
        public string Marca { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [Column("AREA")]
        public decimal? Area { get; set; }
        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }
        [Column("IDPIVOTIPO")]
        public long? IDPivotipo { get; set; }
        /// <summary>The pivot belongs to the place's owner (not to a third party).</summary>
        [Column("PROPRIO")]
        public bool? Proprio { get; set; }
        [NotMapped]
        public Pivotipo Pivotipo { get; set; }
    }
}
