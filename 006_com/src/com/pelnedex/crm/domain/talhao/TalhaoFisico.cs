using SQLite;

namespace com.pelnedex.crm.domain.talhao
{
    /// <summary>
    /// Physical field of a property (its surveyed shape), with the area already taken by plantings.
    /// </summary>
    public class TalhaoFisico
    {
        [PrimaryKey, Column("IDTALHAOFISICO")]
        public long IDTalhaoFisico { get; set; }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("IDPROPRIEDADE")]
        public long? IDPropriedade { get; set; }

        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }

        [Column("AREA")]
        public decimal? Area { get; set; }

        [Column("AREATALHAOFISICO")]
        public decimal AreaTalhaoFisico { get; set; }

        [Column("AREA_CULTIVAVEL_CONSUMIDA")]
        public decimal AreaCultivavelConsumida { get; set; }

        [Column("DESCRICAOAREATALHAO")]
        public string DescricaoAreaTalhao { get; set; }

        [Ignore]
        public Talhao talhao { get; set; }
    }
}
