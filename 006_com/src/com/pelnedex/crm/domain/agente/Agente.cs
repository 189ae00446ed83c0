using SQLite;

namespace com.pelnedex.crm.domain.agente
{
    [Table("AGENTE")]
    public class Agente
    {
    }
}
