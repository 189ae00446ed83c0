using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("PARAMETRO")]
    public class Parametro : SyncEntity
    {
        [Key] [Column("IDPARAMETRO")]
        public long idparametro { get; set; }
        [NotMapped]
        public string Descricao { get; set; }
        [Column("IDGRUPOPARAMETRO")]
        public long? IDGrupoparametro { get; set; }
        [Column("NOME")]
        public string Nome { get; set; }
        [NotMapped]
        public string Valor { get; set; }
    }
}
