/*
 * Maps one harvest line of a crop-monitoring entry. It shares the IDACOMPANHAMENTOSAFRA column
 * name with AcompanhamentoSafra's key, while idsafra and the safra text identify the harvest. It
 * also holds planting and harvesting percentages, productivity, notes and an abbreviation.
 */
using SQLite;

namespace com.pelnedex.crm.domain.acompanhamentosafra
{
    public class SafraDoAcompanhamento
    {
        [PrimaryKey]
        [Column("IDSAFRADOACOMPANHAMENTO")]
        public long idsafradoacompanhamento { get; set; }

        [Column("IDACOMPANHAMENTOSAFRA")]
        public long idacompanhamentosafra { get; set; }

        [Column("IDSAFRA")]
        public long? idsafra { get; set; }

        [Column("SAFRA")]
        public string safra { get; set; }

        [Column("PERCENTUALPLANTIO")]
        public decimal? percentualplantio { get; set; }

        [Column("PERCENTUALCOLHEITA")]
        public decimal? percentualcolheita { get; set; }

        [Column("PRODUTIVIDADE")]
        public decimal? produtividade { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        [Column("SIGLA")]
        public string sigla { get; set; }

        /// <summary>
        /// These flags have no Column attribute and map by property name.
        /// </summary>
        public bool alterado { get; set; }
        public bool novo { get; set; }
        public bool excluido { get; set; }
    }
}
