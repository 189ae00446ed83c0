/*
 * Maps one point row for the TalhaoFisico named by IDTalhaoFisico, keyed by
 * IDTalhaoFisicoCroquiPonto.
 */
namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.especieflorestal
{
    public class TalhaoFisicoCroquiPonto
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDTALHAOFISICOCROQUIPONTO")]
        public long IDTalhaoFisicoCroquiPonto { get; set; }

        /// <summary>
        /// Latitude, Longitude and Altitude are kept as strings, so callers must parse them before
        /// any numeric use.
        /// </summary>
        [SQLite.Column("LATITUDE")]
        public string Latitude { get; set; }

        [SQLite.Column("LONGITUDE")]
        public string Longitude { get; set; }

        [SQLite.Column("ALTITUDE")]
        public string Altitude { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        /// <summary>
        /// Ordem and PontoInicio are plain ints, and nothing here enforces unique or contiguous
        /// Ordem values.
        /// </summary>
        [SQLite.Column("ORDEM")]
        public int Ordem { get; set; }

        [SQLite.Column("PONTOINICIO")]
        public int PontoInicio { get; set; }

        [SQLite.Column("IDTALHAOFISICO")]
        public long IDTalhaoFisico { get; set; }
    }
}
