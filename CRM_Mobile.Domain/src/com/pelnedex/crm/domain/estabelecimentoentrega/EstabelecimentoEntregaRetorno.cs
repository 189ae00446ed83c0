using SQLite;

namespace com.pelnedex.crm.domain.estabelecimentoentrega
{
    /// <summary>
    /// A supplier offered as a competitor in the opportunity's lost-reason fields: its id and
    /// name (the text the picker shows).
    /// </summary>
    public class EstabelecimentoEntregaRetorno
    {
        [Column("IDFORNECEDOR")]
        public long IDFornecedor { get; set; }

        [Column("NOMEFORNECEDOR")]
        public string NomeFornecedor { get; set; }

        public override string ToString()
        {
            return NomeFornecedor;
        }
    }
}
