using SQLite;

namespace com.pelnedex.crm.domain.graudeescolaridade
{
    [Table("GRAUESCOLARIDADE")]
    public class GrauEscolaridade
    {
    }
}
