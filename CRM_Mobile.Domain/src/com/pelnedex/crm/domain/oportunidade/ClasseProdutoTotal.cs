using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Total of an opportunity's products by product class.
    /// </summary>
    public class ClasseProdutoTotal
    {
        [Column("IDOPORTUNIDADE")]
        public long? IDOportunidade { get; set; }

        [Column("CLASSEPRODUTO_DESCRICAO")]
        public string ClasseProduto_Descricao { get; set; }

        [Column("TOTAL")]
        public string Total { get; set; }
    }
}
