/*
 * Maps one split of a trip expense to a user and business area, keyed by IDRateioDespesaViagem,
 * storing both the percentage and the value.
 */
using SQLite;

namespace com.pelnedex.crm.domain.despesaviagem
{
	public class RateioDespesaViagem
	{
        [PrimaryKey]
        [Column("IDRATEIODESPESAVIAGEM")]
        public long IDRateioDespesaViagem { get; set; }

        [Column("IDDESPESAVIAGEM")]
        public long IDDespesaViagem { get; set; }

        [Column("IDUSUARIO")]
        public long IDUsuario { get; set; }

        [Column("USUARIO")]
        public string Usuario { get; set; }

        [Column("IDAREADENEGOCIO")]
        public long IDAreaDeNegocio { get; set; }

        [Column("AREADENEGOCIO")]
        public string AreaDeNegocio { get; set; }

        /// <summary>
        /// Stored apart from ValorRateio; the class computes neither one from the other.
        /// </summary>
        [Column("PERCENTUALRATEIO")]
        public decimal PercentualRateio { get; set; }

        [Column("VALORRATEIO")]
        public decimal ValorRateio { get; set; }

        public bool alterado { get; set; }
        public bool novo { get; set; }
        public bool excluido { get; set; }
    }
}
