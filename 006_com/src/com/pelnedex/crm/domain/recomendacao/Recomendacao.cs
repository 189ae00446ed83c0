using SQLite;

namespace com.pelnedex.crm.domain.recomendacao
{
    [Table("RECOMENDACAO")]
    public class Recomendacao
    {
    }
}
