using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRAUDEINFLUENCIA")]
    public class Graudeinfluencia : SyncEntity
    {
        [Key] [Column("IDGRAUDEINFLUENCIA")]
        public long IDGrauDeInfluencia { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
