using SQLite;

namespace com.pelnedex.crm.domain.tipobempatrimonial
{
    [Table("TIPOBEMPATRIMONIAL")]
    public class TipoBemPatrimonial
    {
    }
}
