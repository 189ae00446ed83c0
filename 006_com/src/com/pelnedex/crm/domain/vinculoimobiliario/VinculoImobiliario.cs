using SQLite;

namespace com.pelnedex.crm.domain.vinculoimobiliario
{
    [Table("VINCULOIMOBILIARIO")]
    public class VinculoImobiliario
    {
    }
}
