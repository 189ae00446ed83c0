using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Classe que representa uma Oportunidade Concorrente
    /// </summary>
    public class Oportunidade_Concorrente
    {

        /// <summary>
        /// Chave Primária do objeto Oportunidade_Concorrente
        /// </summary>
        [Column("IDOPORTUNIDADE_CONCORRENTE")]
        public long IDOportunidade_Concorrente { get; set; }

        /// <summary>
        /// Observação
        /// </summary>
        [Column("OBSERVACAO")]
        public string Observacao { get; set; }

        /// <summary>
        /// Valor Unitário
        /// </summary>
        [Column("VALORUNITARIO")]
        public decimal valorunitario { get; set; }

        /// <summary>
        /// Chave Primária da Empresa Concorrente
        /// </summary>
        [Column("IDEMPRESACONCORRENTE")]
        public long IDEmpresaConcorrente { get; set; }

        /// <summary>
        /// Nome da Empresa Concorrente
        /// </summary>
        [Column("EMPRESACONCORRENTE")]
        public string EmpresaConcorrente { get; set; }

        /// <summary>
        /// Chave Primária da Oportunidade_Produto
        /// </summary>
        [Column("IDOPORTUNIDADE_PRODUTO")]
        public long IDOportunidade_Produto { get; set; }

        /// <summary>
        /// Nome do Produto
        /// </summary>
        [Column("OPORTUNIDADE_PRODUTO")]
        public string Oportunidade_Produto { get; set; }

        /// <summary>
        /// Chave Primária do Produto
        /// </summary>
        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }
    }
}
