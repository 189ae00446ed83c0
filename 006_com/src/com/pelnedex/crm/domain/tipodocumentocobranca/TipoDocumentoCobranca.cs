using SQLite;

namespace com.pelnedex.crm.domain.tipodocumentocobranca
{
    [Table("TIPODOCUMENTOCOBRANCA")]
    public class TipoDocumentoCobranca
    {
    }
}
