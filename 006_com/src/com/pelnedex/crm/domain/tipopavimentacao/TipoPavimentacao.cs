using SQLite;

namespace com.pelnedex.crm.domain.tipopavimentacao
{
    [Table("TIPOPAVIMENTACAO")]
    public class TipoPavimentacao
    {
    }
}
