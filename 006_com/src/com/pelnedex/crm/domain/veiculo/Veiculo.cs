using SQLite;

namespace com.pelnedex.crm.domain.veiculo
{
    [Table("VEICULO")]
    public class Veiculo
    {
    }
}
