using SQLite;

namespace com.pelnedex.crm.domain.produtoaplicacaoequipamento
{
    /// <summary>
    /// Classe que representa uma Aplicação de Equipamento de um Produto
    /// </summary>
    public class ProdutoAplicacaoEquipamento
    {
        /// <summary>
        /// Chave primária
        /// </summary>
        [PrimaryKey]
        [Column("IDPRODUTOAPLICACAOEQUIPAMENTO")]
        public long Idprodutoaplicacaoequipamento { get; set; } = -1;

        /// <summary>
        /// Id da origem do PRODUTO que esta aplicação deve
        /// ser associada
        /// </summary>
        [Column("IDPRODUTO")]
        public long Idproduto { get; set; }   

        /// <summary>
        /// Id da ORIGEM da APLICAÇÃO a ser associada
        /// </summary>     
        [Column("IDAPLICACAOEQUIPAMENTO")]
        public long Idaplicacaoequipamento { get; set; }

        /// <summary>
        /// SQLite-net needs a public parameterless constructor to build rows read from the table. A
        /// new instance keeps Idprodutoaplicacaoequipamento at -1 until an id is assigned, so code
        /// checking for an unsaved record must compare with -1, not 0.
        /// </summary>
        public ProdutoAplicacaoEquipamento() { }
    }
}
