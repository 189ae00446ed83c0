using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("TIPOFORMATACAOCAIXAOPORTUNIDADE")]
    public class TipoFormatacaoCaixaOportunidade
    {
    }
}
