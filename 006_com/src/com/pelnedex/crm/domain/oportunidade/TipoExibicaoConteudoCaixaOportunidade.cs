using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    [Table("TIPOEXIBICAOCONTEUDOCAIXAOPORTUNIDADE")]
    public class TipoExibicaoConteudoCaixaOportunidade
    {
    }
}
