namespace com.pelnedex.crm.activities
{
    /// <summary>The rows of a price table's product query (estruturaClient.IConsultasTablet).</summary>
    public static class pedidoProdutoTabela
    {
        /// <summary>A product of the price table as the picker lists it.</summary>
        public class obj_produtoTabela_list
        {
            public long idProduto { get; set; }
            public string codigo { get; set; }
            public string descricao { get; set; }
            public decimal preco { get; set; }

            public override string ToString() => string.IsNullOrEmpty(codigo) ? descricao : codigo + " - " + descricao;
        }
    }
}
