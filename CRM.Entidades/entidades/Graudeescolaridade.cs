using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using CRM.Entidades.sincronizador;

namespace CRM.Entidades.entidades
{
    [Table("GRAUDEESCOLARIDADE")]
    public class Graudeescolaridade : SyncEntity
    {
        [Key] [Column("IDGRAUDEESCOLARIDADE")]
        public long IDGrauDeEscolaridade { get; set; }
        [Column("ATIVO")]
        public bool? Ativo { get; set; }
        [Column("DESCRICAO")]
        public string Descricao { get; set; }
    }
}
