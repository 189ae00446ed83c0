using SQLite;

namespace com.pelnedex.crm.domain.ocorrenciavistoria
{
    [Table("OCORRENCIAVISTORIA")]
    public class OcorrenciaVistoria
    {
    }
}
