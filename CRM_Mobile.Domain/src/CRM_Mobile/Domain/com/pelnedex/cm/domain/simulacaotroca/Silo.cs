/*
 * Maps a Silo row keyed by idsilo, with city, capacity, coordinates, an ownership flag, a
 * registration date, an ERP key and an optional idlocal.
 */
using System;

namespace CRM_Mobile.Domain.com.pelnedex.cm.domain.simulacaotroca
{
    public class Silo
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("idsilo")]
        public long idsilo { get; set; }

        [SQLite.Column("idcidade")]
        public long idcidade { get; set; }

        [SQLite.Column("descricao")]
        public string Descricao { get; set; }

        [SQLite.Column("capacidade")]
        public decimal Capacidade { get; set; }

        /// <summary>
        /// Coordinates are strings, as in TalhaoFisicoCroquiPonto, and need parsing before any
        /// numeric use.
        /// </summary>
        [SQLite.Column("latitude")]
        public string Latitude { get; set; }

        [SQLite.Column("longitude")]
        public string Longitude { get; set; }

        /// <summary>
        /// Proprio is a decimal rather than a bool.
        /// </summary>
        [SQLite.Column("proprio")]
        public decimal Proprio { get; set; }

        /// <summary>
        /// Non-nullable, so an unset date is DateTime.MinValue.
        /// </summary>
        [SQLite.Column("datacadastro")]
        public DateTime Datacadastro { get; set; }

        [SQLite.Column("chaveerp")]
        public string Chaveerp { get; set; }

        [SQLite.Column("idlocal")]
        public long? idlocal { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
    }
}
