using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("OPORTUNIDADE_PRODUTO")]
    public class Oportunidade_Produto
    {
    }
}
