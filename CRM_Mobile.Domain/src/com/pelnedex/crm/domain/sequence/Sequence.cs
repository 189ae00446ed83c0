/*
 * Holds a sequence value with current and next start and end values, all nullable decimals, so any
 * missing column reads as null.
 */
using SQLite;


namespace com.pelnedex.crm.domain.sequence
{
    public class Sequence
    {
        [SQLite.Column("SEQUENCIA")]
        public decimal? sequencia { get; set; }
        [SQLite.Column("INICIOATUAL")]
        public decimal? inicioAtual { get; set; }
        [SQLite.Column("FINALATUAL")]
        public decimal? finalAtual { get; set; }
        [SQLite.Column("INICIOPROX")]
        public decimal? inicioProx { get; set; }
        [SQLite.Column("FINALPROX")]
        public decimal? finalProx { get; set; }
    }
}
