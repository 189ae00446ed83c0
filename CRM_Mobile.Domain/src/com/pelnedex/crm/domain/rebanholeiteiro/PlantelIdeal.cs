/*
 * Carries a category's animal counts, unit figures and percentages for each
 * IDVistoriaRebanhoLeiteiro, IDRebanhoLeiteiro and IDTipoAnimal, as a sqlite-net row with no
 * primary key attribute. The category appears only by its description.
 */
namespace com.pelnedex.crm.domain.rebanholeiteiro
{
    public class PlantelIdeal
    {        
        [SQLite.Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }
        [SQLite.Column("IDREBANHOLEITEIRO")]
        public long IDRebanhoLeiteiro { get; set; }
        [SQLite.Column("IDTIPOANIMAL")]
        public long IDTipoAnimal { get; set; }
        [SQLite.Column("DESCRICAO_CATEGORIAANIMAL")]
        public string Descricao_CategoriaAnimal { get; set; }
        [SQLite.Column("NUMEROANIMAIS")]
        public decimal? NumeroAnimais { get; set; }
        [SQLite.Column("UNIDADEANIMAL")]
        public decimal? UnidadeAnimal { get; set; }
        [SQLite.Column("PERCENTUALCONSUMOUA")]
        public decimal? PercentualConsumoUA { get; set; }
        /// <summary>
        /// Ideal, current and difference percentages, then ideal and difference animal counts, are
        /// all nullable. Nothing in this class computes one from another.
        /// </summary>
        [SQLite.Column("PERCENTUALIDEAL")]
        public decimal? PercentualIdeal { get; set; }
        [SQLite.Column("PERCENTUALATUAL")]
        public decimal? PercentualAtual { get; set; }
        [SQLite.Column("PERCENTUALDIFERENCA")]
        public decimal? PercentualDiferenca { get; set; }
        [SQLite.Column("NUMEROANIMAISIDEAL")]
        public decimal? NumeroAnimaisIdeal { get; set; }
        [SQLite.Column("NUMEROANIMAISDIFERENCA")]
        public decimal? NumeroAnimaisDiferenca { get; set; }
    }
}
