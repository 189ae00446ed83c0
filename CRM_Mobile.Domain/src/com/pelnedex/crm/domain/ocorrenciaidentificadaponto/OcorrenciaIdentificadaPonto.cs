/*
 * Maps one point of an identified occurrence: its id, altitude, latitude and longitude as text, a
 * description, an ordering value and a start-point value stored as a decimal.
 */
namespace com.pelnedex.crm.domain.ocorrenciaidentificadaponto
{
    public class OcorrenciaIdentificadaPonto
    {
        [SQLite.Column("IDOCORRENCIAIDENTIFICADAPONTO")]
        public long idOcorrenciaIdentificadaPonto { get; set; }

        [SQLite.Column("ALTITUDE")]
        public string altitude { get; set; }

        [SQLite.Column("LATITUDE")]
        public string latitude { get; set; }

        [SQLite.Column("LONGITUDE")]
        public string longitude { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string descricao { get; set; }

        /// <summary>
        /// Stored as decimal, so points sort by numeric value, not as text.
        /// </summary>
        [SQLite.Column("ORDEM")]
        public decimal ordem { get; set; }

        [SQLite.Column("PONTOINICIO")]
        public decimal pontoInicio { get; set; }
    }
}
