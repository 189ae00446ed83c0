using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADE_NOTA")]
    public class Oportunidade_Nota
    {
    }
}
