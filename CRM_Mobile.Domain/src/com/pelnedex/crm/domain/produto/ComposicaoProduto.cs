/*
 * Maps a composition row that belongs to a product through IDProduto, with four int columns for
 * Racao, Silagem, Feno and PreSecado. Codigo is an int here, while Produto.codigo is a string.
 */
using SQLite;

namespace com.pelnedex.crm.domain.produto
{
    public class ComposicaoProduto
    {
        [PrimaryKey, Column("IDCOMPOSICAOPRODUTO")]
        public long IDComposicaoProduto { get; set; }

        [Column("CODIGO")]
        public int Codigo { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("RACAO")]
        public int Racao { get; set; }

        [Column("SILAGEM")]
        public int Silagem { get; set; }

        [Column("FENO")]
        public int Feno { get; set; }

        [Column("PRESECADO")]
        public int PreSecado { get; set; }
    }
}
