/*
 * Holds one flattened row that carries up to five class levels side by side, with an id and a
 * description for each level from N1 to N5, and no primary key. The ids are non-nullable long, so
 * an instance built in code starts every level at 0.
 */
using SQLite;

namespace com.pelnedex.crm.domain.ClasseDeProduto
{
    public class ClasseDeProdutoAux
    {
        [Column("IDCLASSEDEPRODUTO_N1")]
        public long IDCLASSEDEPRODUTO_N1 { get; set; }

        [Column("DESCRICAO_N1")]
        public string DESCRICAO_N1 { get; set; }

        [Column("IDCLASSEDEPRODUTO_N2")]
        public long IDCLASSEDEPRODUTO_N2 { get; set; }

        [Column("DESCRICAO_N2")]
        public string DESCRICAO_N2 { get; set; }

        [Column("IDCLASSEDEPRODUTO_N3")]
        public long IDCLASSEDEPRODUTO_N3 { get; set; }

        [Column("DESCRICAO_N3")]
        public string DESCRICAO_N3 { get; set; }

        [Column("IDCLASSEDEPRODUTO_N4")]
        public long IDCLASSEDEPRODUTO_N4 { get; set; }

        [Column("DESCRICAO_N4")]
        public string DESCRICAO_N4 { get; set; }

        [Column("IDCLASSEDEPRODUTO_N5")]
        public long IDCLASSEDEPRODUTO_N5 { get; set; }

        [Column("DESCRICAO_N5")]
        public string DESCRICAO_N5 { get; set; }

    }
}
