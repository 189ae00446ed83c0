/*
 * Mirrors the ClasseDeProduto columns for a table named after this class, but has no
 * CondicoesGeraisVenda, no caminho, no equality and no ToString. Its primary key has no -1
 * default, so a new instance starts at 0.
 */
using SQLite;

namespace com.pelnedex.crm.domain.ClasseDeProduto
{
    public class TEMP_CLASSESQUEOVENDEDORPODEVENDER
    {
        [PrimaryKey, Column("IDCLASSEDEPRODUTO")]
        public long idClasseDeProduto { get; set; }

        [Column("IDCLASSEDEPRODUTOSUPERIOR")]
        public long? idClasseDeProdutoSuperior { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("ATIVO")]
        public int ativo { get; set; }

        public int nivel { get; set; }

        [Column("QUANT")]
        public int quant { get; set; }
    }
}
