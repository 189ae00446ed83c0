using SQLite;

namespace com.pelnedex.crm.domain.ocorrenciavistoriaimagem
{
    [Table("OCORRENCIAVISTORIAIMAGEM")]
    public class OcorrenciaVistoriaImagem
    {
    }
}
