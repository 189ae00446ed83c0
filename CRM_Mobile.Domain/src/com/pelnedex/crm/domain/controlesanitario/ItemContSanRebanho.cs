/*
 * Mapped row linking one product, with its code and description, to a ControleSanitarioRebanho.
 */
using SQLite;

namespace com.pelnedex.crm.domain.controlesanitario
{
    public class ItemContSanRebanho
    {
        /// <summary>
        /// All three ids start at -1, so unset links differ from key 0.
        /// </summary>
        [PrimaryKey, Column("IDITEMCONTSANREBANHO")]
        public long IDItemContSanRebanho { get; set; } = -1;
        [Column("IDCONTROLESANITARIOREBANHO")]
        public long IDControleSanitarioRebanho { get; set; } = -1;
        [Column("IDPRODUTO")]
        public long IDProduto { get; set; } = -1;
        [Column("DESCRICAO_PRODUTO")]
        public string Descricao_Produto { get; set; }
        [Column("CODIGO_PRODUTO")]
        public string Codigo_Produto { get; set; }
    }
}
