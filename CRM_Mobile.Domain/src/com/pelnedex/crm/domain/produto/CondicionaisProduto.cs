using SQLite;

namespace com.pelnedex.crm.domain.produto
{
    /// <summary>
    /// Condition a partner under agreement sets on its product in one multi-selection order.
    /// </summary>
    [Table("CONDICIONAISPRODUTO")]
    public class CondicionaisProduto
    {
        [PrimaryKey, Column("IDCONDICIONAISPRODUTO")]
        public long idCondicionaisProduto { get; set; }

        [Column("IDCONVENIADAPORPRODUTO")]
        public long idConveniadaPorProduto { get; set; }

        [Column("IDPEDIDOMULTISELECAO")]
        public long idPedidoMultiSelecao { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        public override string ToString()
        {
            return descricao;
        }
    }
}
