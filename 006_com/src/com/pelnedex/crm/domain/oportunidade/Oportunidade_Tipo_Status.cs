using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADE_TIPO_STATUS")]
    public class Oportunidade_Tipo_Status
    {
    }
}
