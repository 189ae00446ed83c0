using SQLite;

namespace com.pelnedex.crm.domain.maquinaimagem
{
    [Table("MAQUINAIMAGEM")]
    public class MaquinaImagem
    {
    }
}
