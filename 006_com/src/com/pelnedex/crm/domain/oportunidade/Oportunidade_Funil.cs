using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADE_FUNIL")]
    public class Oportunidade_Funil
    {
    }
}
