/*
 * Maps a boundary or reference point of a property through sqlite-net Column attributes, with
 * coordinates and ordering kept as text. The point carries a start marker and an optional user id.
 */
using SQLite;

namespace com.pelnedex.crm.domain.propriedadeponto
{
    public class PropriedadePonto 
    {
        [Column("IDPROPRIEDADEPONTO")]
        public long idPropriedadePonto { get; set; }

        [Column("LATITUDE")]
        public string latitude { get; set; }
        
        [Column("LONGITUDE")]
        public string longitude { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("OBSERVACAO")]
        public string observacao { get; set; }

        /// <summary>
        /// Read from a column named ORDER, an SQL keyword, so raw SQL naming it must quote it; the
        /// value is text, so "10" sorts before "2" unless converted.
        /// </summary>
        [Column("ORDER")]
        public string ordem { get; set; }
        
        [Column("IDPROPRIEDADE")]
        public long idPropriedade { get; set; }

        /// <summary>
        /// Stored as an int, not a bool, so a start point is tested by comparing the number.
        /// </summary>
        [Column("PONTOINICIO")]
        public int pontoInicio { get; set; }

        [Column("ALTITUDE")]
        public string altitude { get; set; }

        [Column("TYPE")]
        public string type { get; set; }

        [Column("IDUSUARIO")]
        public long? IDUsuario { get; set; }

    }
}
