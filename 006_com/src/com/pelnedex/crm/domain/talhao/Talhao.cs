using SQLite;

namespace com.pelnedex.crm.domain.talhao
{
    [Table("TALHAO")]
    public class Talhao
    {
    }
}
