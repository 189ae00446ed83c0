using SQLite;

namespace com.pelnedex.crm.domain.tipoviagem
{
    [Table("TIPOVIAGEM")]
    public class TipoViagem
    {
    }
}
