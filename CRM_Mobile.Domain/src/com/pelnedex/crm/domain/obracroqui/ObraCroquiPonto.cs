/*
 * Maps one point of a site sketch. It holds coordinates and altitude as strings, an ordering
 * value, a start-point flag and area figures, and links to a work site through a nullable idObra.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.obracroqui
{
    public class ObraCroquiPonto
    {
        [Column("IDOBRACROQUIPONTO")]
        public long idObraCroquiPonto { get; set; } = -1;
        [Column("LATITUDE")]
        public string latitude { get; set; }
        [Column("LONGITUDE")]
        public string longitude { get; set; }
        [Column("ALTITUDE")]
        public string altitude { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        /// <summary>
        /// Nullable, so a point without an ORDEM value is null here rather than zero.
        /// </summary>
        [Column("ORDEM")]
        public decimal? ordem { get; set; }
        [Column("DATACADASTRO")]
        public DateTime? dataCadastro { get; set; }
        [Column("PONTOINICIO")]
        public bool pontoInicio { get; set; }
        [Column("ZINDEX")]
        public decimal? zIndex { get; set; }
        [Column("IDOBRA")]
        public long? idObra { get; set; }
        [Column("TIPO")]
        public string tipo { get; set; }
        /// <summary>
        /// area and alqueire are separate double columns, and nothing here derives one from the
        /// other.
        /// </summary>
        [Column("AREA")]
        public double area { get; set; }
        [Column("ALQUEIRE")]
        public double alqueire { get; set; }
        [Column("NOMEAREA")]
        public string nomeArea { get; set; }
    }
}
