using SQLite;

namespace com.pelnedex.crm.domain.oportunidade
{
    /// <summary>
    /// Machine the partner owns, noted on an opportunity.
    /// </summary>
    public class OportunidadeMaquina
    {
        [PrimaryKey, Column("IDOPORTUNIDADEMAQUINA")]
        public long IDOportunidadeMaquina { get; set; }

        [Column("IDOPORTUNIDADE")]
        public long IDOportunidade { get; set; }

        [Column("IDMAQUINA")]
        public long? IDMaquina { get; set; }

        [Column("MAQUINA")]
        public string NomeMaquina { get; set; }

        [Column("IDPRODUTO")]
        public long? IDProduto { get; set; }

        [Column("ANO")]
        public decimal? Ano { get; set; }

        [Column("VALOR")]
        public decimal? Valor { get; set; }

        /// <summary>
        /// Valor in the user's currency format, filled when the list is read.
        /// </summary>
        [Ignore]
        public string ValorFormatado { get; set; }
    }
}
