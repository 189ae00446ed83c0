/*
 * Defines a shared base for three index tables. IndiceProdut holds Codigo, Descricao and
 * ValorMaximo, and each subclass adds only its own primary key column, defaulting to -1. The three
 * therefore map to separate sqlite-net tables with the same data columns.
 */
namespace com.pelnedex.crm.domain.rebanholeiteiro
{       
    public abstract class IndiceProdut
    {        
        [SQLite.Column("CODIGO")]
        public int Codigo { get; set; }
        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }
        [SQLite.Column("VALORMAXIMO")]
        public decimal? ValorMaximo { get; set; }

        /// <summary>
        /// Example: Descricao "X" and ValorMaximo 20 give "X (até 20)". A null ValorMaximo formats
        /// as empty, giving "X (até )", and decimal digits follow the current culture.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} (até {1})", Descricao, ValorMaximo);
        }
    }

    public class IndiceProdutLeite : IndiceProdut
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDINDICEPRODUTLEITE")]
        public long IDIndiceProdutLeite { get; set; } = -1L;
    }

    public class IndiceProdutPastagem : IndiceProdut
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDINDICEPRODUTPASTAGEM")]
        public long IDIndiceProdutPastagem { get; set; } = -1L;
    }

    public class IndiceProdutSilagem : IndiceProdut
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDINDICEPRODUTSILAGEM")]
        public long IDIndiceProdutSilagem { get; set; } = -1L;
    }
}
