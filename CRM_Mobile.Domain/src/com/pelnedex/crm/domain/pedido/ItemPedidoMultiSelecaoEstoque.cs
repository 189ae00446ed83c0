/*
 * Stock summary row that sqlite-net fills by column name, holding the product text and the stock,
 * realized, available and added quantities. Stock and available are nullable, while realized and
 * added are plain decimals.
 */
using SQLite;

namespace com.pelnedex.crm.domain.pedido
{
    public class ItemPedidoMultiSelecaoEstoque
    {
        [Column("PRODUTO")]
        public string produtoDescricao { get; set; }
        [Column("QUANTIDADEESTOQUE")]
        public decimal? quantidadeEstoque { get; set; }
        [Column("QUANTIDADEREALIZADA")]
        public decimal quantidadeRealizada { get; set; }
        [Column("QUANTIDADEDISPONIVEL")]
        public decimal? quantidadeDisponivel { get; set; }
        [Column("QUANTIDADEADICIONADA")]
        public decimal quantidadeAdicionada { get; set; }
    }
}
