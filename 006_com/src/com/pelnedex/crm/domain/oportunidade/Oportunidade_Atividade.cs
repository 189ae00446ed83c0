using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADE_ATIVIDADE")]
    public class Oportunidade_Atividade
    {
    }
}
