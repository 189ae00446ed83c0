/*
 * Plain in-memory summary of one product in a dairy herd diet, with no SQLite attributes. It holds
 * the diet, herd and product ids and a year. Nutrient values are nullable, while the diet totals
 * are not, and a per-month consumption list is included.
 */
using System.Collections.Generic;

namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class ResumoProdutoDietaRebanhoLeiteiro
    {
        public long IDDietaRebanhoLeiteiro { get; set; }

        public long IDVistoriaRebanhoLeiteiro { get; set; }

        public long IDRebanhoLeiteiro { get; set; }

        public long? IDAnimalRebanhoLeiteiro { get; set; }

        public long? IDRebanhoLactantes { get; set; }

        public int Ano { get; set; }

        public decimal NumeroAnimais_RebanhoLeiteiro { get; set; }

        public long? IDProduto { get; set; }

        public string Descricao_Produto { get; set; }

        /// <summary>
        /// Consumption and nutrient values are nullable, so a product with no figure stays null
        /// rather than 0.
        /// </summary>
        public decimal? Consumo { get; set; }

        public decimal? MateriaSeca { get; set; }

        public decimal? ProteinaBruta { get; set; }

        public decimal? NutDigTotais { get; set; }

        /// <summary>
        /// The maximum percentage is nullable and the applied percentage is not, so a missing
        /// maximum must be handled apart from a 0 limit.
        /// </summary>
        public decimal? valorPercentualMaximo { get; set; }

        public decimal valorPercentual { get; set; }

        public decimal MateriaSeca_Dieta { get; set; }

        public decimal ProteinaBruta_Dieta { get; set; }

        public decimal NutDigTotais_Dieta { get; set; }

        public decimal MateriaOrganica_Dieta { get; set; }

        /// <summary>
        /// Starts null until assigned; create it before adding months.
        /// </summary>
        public List<ConsumoMes> consumoMes { get; set; }

    }
}
