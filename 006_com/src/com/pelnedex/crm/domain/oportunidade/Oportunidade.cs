using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADE")]
    public class Oportunidade
    {
    }
}
