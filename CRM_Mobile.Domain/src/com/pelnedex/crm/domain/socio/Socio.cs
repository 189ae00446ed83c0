/*
 * Maps a socio row with its IDs, name and description. IDPARCEIRO is text here while other classes
 * hold it as long, and ToString shows nomesocio.
 */
using SQLite;


namespace com.pelnedex.crm.domain.socio
{
    public class Socio
    {
        [SQLite.Column("IDSOCIO")]
        public long idsocio { get; set; } 

		[SQLite.Column("IDPARCEIRO")]
		public string idparceiro { get; set; }

		[SQLite.Column("IDPARCEIROSOCIO")]
		public long idparceirosocio { get; set; }

		[SQLite.Column("NOMESOCIO")]
		public string nomesocio { get; set; }

		[SQLite.Column("DESCRICAO")]
		public string descricao { get; set; }

		public override string ToString()
		{
			return nomesocio;
		}
	}
}
