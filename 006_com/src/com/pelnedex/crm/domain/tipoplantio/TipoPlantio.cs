using SQLite;

namespace com.pelnedex.crm.domain.tipoplantio
{
    [Table("TIPOPLANTIO")]
    public class TipoPlantio
    {
    }
}
