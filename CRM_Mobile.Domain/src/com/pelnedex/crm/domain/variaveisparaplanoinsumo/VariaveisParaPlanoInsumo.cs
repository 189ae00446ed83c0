using SQLite;

namespace com.pelnedex.crm.domain.variaveisparaplanoinsumo
{
    /// <summary>
    /// Figures a producer's input plan starts from: areas, technology level, buying potential and
    /// expected productivity.
    /// </summary>
    public class VariaveisParaPlanoInsumo
    {
        [Column("AREACULTIVAVEL")]
        public decimal areaCultivavel { get; set; }

        [Column("AREADISPONIVEL")]
        public decimal? areaDisponivel { get; set; }

        [Column("AREAPLANO")]
        public decimal? areaPlano { get; set; }

        [Column("IDNIVELTECNOLOGICO")]
        public long? idNivelTecnologico { get; set; }

        [Column("NIVELTECNOLOGICO")]
        public string nivelTecnologico { get; set; }

        [Column("POTENCIALDECOMPRA")]
        public decimal? potencialDeCompra { get; set; }

        [Column("PRODUTIVIDADEPREVISTA")]
        public decimal? produtividadePrevista { get; set; }
    }
}
