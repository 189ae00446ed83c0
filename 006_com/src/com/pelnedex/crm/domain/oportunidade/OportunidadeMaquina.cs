using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADEMAQUINA")]
    public class OportunidadeMaquina
    {
    }
}
