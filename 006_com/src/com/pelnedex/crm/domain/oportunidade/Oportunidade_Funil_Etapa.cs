using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADE_FUNIL_ETAPA")]
    public class Oportunidade_Funil_Etapa
    {
    }
}
