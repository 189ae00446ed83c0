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
    }
}
