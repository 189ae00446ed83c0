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

        [SQLite.Ignore]
        public string Descricao { get { return descricao; } set { descricao = value; } }

        [Column("ATIVO")]
        public bool ativo { get; set; }
        public override string ToString() => Descricao;
    }
}
