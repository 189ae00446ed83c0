/*
 * Mapped central point of a sketch area, storing its coordinates as text, plus x and y positions
 * that have no Column attribute.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.croqui {

    public class CroquiAreaPontoCentral {

        [PrimaryKey, Column("IDCROQUIAREAPONTOCENTRAL")]
        public long IDCroquiAreaPontoCentral { get; set; } = -1;
        [Column("IDCROQUIAREA")]
        public long IDCroquiArea { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("LATITUDE")]
        public string latitude { get; set; }
        [Column("LONGITUDE")]
        public string longitude { get; set; }
        /// <summary>
        /// Defaults to "0", and neither constructor changes it.
        /// </summary>
        [Column("ALTITUDE")]
        public string altitude { get; set; } = "0";


        public int x { get; set; }
        public int y { get; set; }

        public CroquiAreaPontoCentral() { }
        public CroquiAreaPontoCentral(double latitude, double longitude, int x, int y) {
            // double.ToString follows the current culture, so -23.5 may become "-23,5"; Replace
            // then turns it into "-23.5".
            this.latitude = latitude.ToString().Replace(",", ".");
            this.longitude = longitude.ToString().Replace(",", ".");
            this.x = x;
            this.y = y;
        }

        public override string ToString() {
            // Coordinates from the double constructor use dots, so the comma here only separates
            // latitude from longitude. A null descricao prints as empty.
            return "¤ " + descricao + " (" + latitude + "," + longitude + ")";
        }
    }
}
