using SQLite;

namespace com.pelnedex.crm.domain.graudeescolaridade
{
    /// <summary>
    /// Education level offered on contact records.
    /// </summary>
    [Table("GRAUDEESCOLARIDADE")]
    public class GrauEscolaridade
    {
        [PrimaryKey, Column("IDGRAUDEESCOLARIDADE")]
        public long idGrauEscolaridade { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("ATIVO")]
        public bool ativo { get; set; }
    }
}
