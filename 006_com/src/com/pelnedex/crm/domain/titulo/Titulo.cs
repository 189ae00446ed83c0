using SQLite;

namespace com.pelnedex.crm.domain.titulo
{
    [Table("TITULO")]
    public class Titulo
    {
    }
}
