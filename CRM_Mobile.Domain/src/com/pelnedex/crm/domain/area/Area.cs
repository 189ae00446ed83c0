/*
 * Maps one SQLite area row that links a partner, a crop and a unit of measure. The row also
 * carries the area, the leased area and a participation value, with the crop and unit descriptions
 * stored in the same row.
 */
using SQLite;

namespace com.pelnedex.crm.domain.area
{
    public class Area
    {
        [Column("IDAREA")]
        public long idArea { get; set; }
        [Column("IDPARCEIRO")]
        public long? idParceiro { get; set; }
        [Column("IDCULTURA")]
        public long idCultura { get; set; }
        [Column("AREA")]
        public decimal area { get; set; }
        [Column("IDUNIDADEDEMEDIDA")]
        public long idUnidadeMedida { get; set; }
        [Column("PARTICIPACAO")]
        public decimal participacao { get; set; }
        [Column("CULTURA_DESCRICAO")]
        public string cultura_descricao { get; set; }
        [Column("UNIDADEDEMEDIDA_DESCRICAO")]
        public string unidadedemedida_descricao { get; set; }
        [Column("AREAARRENDADA")]
        public decimal areaArrendada { get; set; }

        /// <summary>
        /// These three bool flags have no Column attribute, so their column names follow the
        /// property names.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }
    }
}
