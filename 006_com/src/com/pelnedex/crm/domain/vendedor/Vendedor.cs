using SQLite;

namespace com.pelnedex.crm.domain.vendedor
{
    [Table("VENDEDOR")]
    public class Vendedor
    {
    }
}
