using SQLite;

namespace com.pelnedex.crm.domain.titulo
{
    /// <summary>
    /// Overdue receivables of a partner for the financial summary, by group: description, count and
    /// value of each of the five groups.
    /// </summary>
    public class Titulo
    {
        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }

        [Column("DESCRICAO1")]
        public string descricao1 { get; set; }

        [Column("QUANTIDADE1")]
        public decimal? quantidade1 { get; set; }

        [Column("VALOR1")]
        public decimal? valor1 { get; set; }

        [Column("DESCRICAO2")]
        public string descricao2 { get; set; }

        [Column("QUANTIDADE2")]
        public decimal? quantidade2 { get; set; }

        [Column("VALOR2")]
        public decimal? valor2 { get; set; }

        [Column("DESCRICAO3")]
        public string descricao3 { get; set; }

        [Column("QUANTIDADE3")]
        public decimal? quantidade3 { get; set; }

        [Column("VALOR3")]
        public decimal? valor3 { get; set; }

        [Column("DESCRICAO4")]
        public string descricao4 { get; set; }

        [Column("QUANTIDADE4")]
        public decimal? quantidade4 { get; set; }

        [Column("VALOR4")]
        public decimal? valor4 { get; set; }

        [Column("DESCRICAO5")]
        public string descricao5 { get; set; }

        [Column("QUANTIDADE5")]
        public decimal? quantidade5 { get; set; }

        [Column("VALOR5")]
        public decimal? valor5 { get; set; }
    }
}
