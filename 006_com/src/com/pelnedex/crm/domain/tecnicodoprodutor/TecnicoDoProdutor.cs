using SQLite;

namespace com.pelnedex.crm.domain.tecnicodoprodutor
{
    [Table("TECNICODOPRODUTOR")]
    public class TecnicoDoProdutor
    {
    }
}
