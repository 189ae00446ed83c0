using SQLite;

namespace com.pelnedex.crm.domain.maquina
{
    [Table("MAQUINA")]
    public class Maquina
    {
    }
}
