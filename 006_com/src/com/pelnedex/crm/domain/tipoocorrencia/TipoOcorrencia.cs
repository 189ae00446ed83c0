using SQLite;

namespace com.pelnedex.crm.domain.tipoocorrencia
{
    [Table("TIPOOCORRENCIA")]
    public class TipoOcorrencia
    {
    }
}
