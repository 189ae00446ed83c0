using SQLite;

namespace com.pelnedex.crm.domain.tipoarea
{
    [Table("TIPOAREA")]
    public class TipoArea
    {
    }
}
