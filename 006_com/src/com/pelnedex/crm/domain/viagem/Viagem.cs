using SQLite;

namespace com.pelnedex.crm.domain.viagem
{
    [Table("VIAGEM")]
    public class Viagem
    {
    }
}
