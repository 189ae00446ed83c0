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

        /// <summary>
        /// The plot's id, name, area and cultivable area under the names the planting screen uses.
        /// </summary>
        [SQLite.Ignore]
        public long idTalhao { get { return IDTalhaoFisico; } set { IDTalhaoFisico = value; } }

        [SQLite.Ignore]
        public string Descricao { get { return Nome; } set { Nome = value; } }

        [SQLite.Ignore]
        public decimal? areaTalhao { get { return Area; } set { Area = value; } }

        [SQLite.Ignore]
        public decimal areaTalhaoComTipoSetor { get { return AreaTalhaoFisico; } set { AreaTalhaoFisico = value; } }
        public override string ToString() => Nome;
    }
}
