/*
 * Maps a link row that pairs a species type with a FaixaEtariaEspecie inside one TalhaoFisico.
 * Both descriptions are kept next to their ids, so a reader can show them without another lookup.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal
{
    public class TipoDeEspecieFlorestalFaixaEtariaEspecie
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDTIPODEESPECIEFLORESTALFAIXAETARIAESPECIE")]
        public long IDTipoDeEspecieFlorestalFaixaEtariaEspecie { get; set; }

        [SQLite.Column("IDTIPODEESPECIEFLORESTAL")]
        public long IDTipoDeEspecieFlorestal { get; set; }

        [SQLite.Column("TIPODEESPECIEFLORESTAL")]
        public string TipoDeEspecieFlorestal { get; set; }

        [SQLite.Column("IDFAIXAETARIAESPECIE")]
        public long IDFaixaEtariaEspecie { get; set; }

        [SQLite.Column("FAIXAETARIAESPECIE")]
        public string FaixaEtariaEspecie { get; set; }

        [SQLite.Column("IDTALHAOFISICO")]
        public long IDTalhaoFisico { get; set; }

        /// <summary>
        /// Nullable, so a missing area reads as null and stays distinct from 0.
        /// </summary>
        [SQLite.Column("AREA")]
        public decimal? Area { get; set; }
    }
}
