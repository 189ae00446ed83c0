using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("MATERIAPRIMA")]
    public class MateriaPrima : SyncEntity
    {
        [Key] [Column("IDMATERIAPRIMA")]
        public long IDMateriaPrima { get; set; }
        [NotMapped]
        public bool Checked { get; set; }
        [NotMapped]
        public string Codigo { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        /// <summary>The raw material's product (the formulator's raw-material query gives it).</summary>
        [NotMapped]
        public long IDProduto { get; set; }
        /// <summary>Nitrogen in the raw material, in percent.</summary>
        [NotMapped]
        public decimal N { get; set; }
        /// <summary>Phosphate soluble in neutral ammonium citrate, in percent.</summary>
        [NotMapped]
        public decimal PCNA { get; set; }
        /// <summary>Potassium in the raw material, in percent.</summary>
        [NotMapped]
        public decimal K { get; set; }
    }
}
