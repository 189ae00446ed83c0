using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("TESTEUNITARIOPARAMETRO")]
    public class TesteUnitarioParametro : SyncEntity
    {
        [Key] [Column("IDTESTEUNITARIOPARAMETRO")]
        public long IDTesteUnitarioParametro { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
        [Column("IDTESTEUNITARIOCATEGORIAPARAMETRO")]
        public long IDTesteUnitarioCategoriaParametro { get; set; }
        [Column("NOMECLASSETESTE")]
        public string NomeClasseTeste { get; set; }
        [Column("TABELA")]
        public string Tabela { get; set; }
        [Column("TAG")]
        public string Tag { get; set; }
        [Column("VALORID")]
        public decimal ValorID { get; set; }
    }
}
