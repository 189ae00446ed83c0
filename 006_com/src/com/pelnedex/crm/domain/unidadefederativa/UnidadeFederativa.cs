using SQLite;

namespace com.pelnedex.crm.domain.unidadefederativa
{
    [Table("UNIDADEFEDERATIVA")]
    public class UnidadeFederativa
    {
    }
}
