using SQLite;

namespace com.pelnedex.crm.domain.tipoatendimento
{
    [Table("TIPOATENDIMENTO")]
    public class TipoAtendimento
    {
    }
}
