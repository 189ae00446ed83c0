using SQLite;

namespace com.pelnedex.crm.domain.maquina
{
    [Table("PARCEIROMAQUINA")]
    public class ParceiroMaquina
    {
    }
}
