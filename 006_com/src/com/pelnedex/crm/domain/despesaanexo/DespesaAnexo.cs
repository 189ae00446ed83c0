using SQLite;

namespace com.pelnedex.crm.domain.despesaanexo
{
    [Table("DESPESAANEXO")]
    public class DespesaAnexo
    {
    }
}
