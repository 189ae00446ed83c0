using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TESTEUNITARIOCATEGORIAPARAMETRO")]
    public class TesteUnitarioCategoriaParametro : SyncEntity
    {
        [Key] [Column("IDTESTEUNITARIOCATEGORIAPARAMETRO")]
        public long IDTesteUnitarioCategoriaParametro { get; set; }
        [Column("ILIKE")]
        public string Ilike { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
    }
}
