using SQLite;

namespace com.pelnedex.crm.domain
{
    /// <summary>
    /// Early-payment discount and late-payment increase of a price table for one product class,
    /// in place of the table's own rates.
    /// </summary>
    [Table("TABELADEPRECOEXCECAOCLASSEDEPRODUTO")]
    public class TabelaDePrecoExcecaoClasseDeProduto
    {
        [PrimaryKey, Column("IDTABELADEPRECOEXCECAOCLASSEDEPRODUTO")]
        public long IDTabelaDePrecoExcecaoClasseDeProduto { get; set; }

        [Column("IDTABELADEPRECO")]
        public long IDTabelaDePreco { get; set; }

        [Column("IDCLASSEDEPRODUTO")]
        public long IDClasseDeProduto { get; set; }

        [Column("PERCENTUALDESCONTOANTECIPACAO")]
        public decimal? PercentualDescontoAntecipacao { get; set; }

        [Column("PERCENTUALACRESCIMOPOSTERGACAO")]
        public decimal? PercentualAcrescimoPostergacao { get; set; }
    }
}
