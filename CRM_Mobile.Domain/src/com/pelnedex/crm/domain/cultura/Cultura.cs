/*
 * Maps a crop row with its id, its description and, for spacing, productivity, sowing and sowing
 * area, a nullable unit id paired with that unit's SIGLA text. ToString shows the description.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.cultura
{
    public class Cultura
    {
		[Column("IDCULTURA")]
		public long idCultura { get; set; }
	
		[Column("DESCRICAO")]
		public string descricao { get; set; }

        [Column("IDUNIDADEMEDIDAESPACAMENTO")]
        public long? idUnidMedEspacamento { get; set; }

        [Column("IDUNIDADEMEDIDAPRODUTIVIDADE")]
        public long? idUnidMedProdutividade { get; set; }

        [Column("IDUNIDADEMEDIDASEMEADURA")]
        public long? idUnidMedSemeadura { get; set; }

        [Column("IDUNIDADEMEDIDASEMEADURAAREA")]
        public long? idUnidMedSemeaduraArea { get; set; }

        [Column("SIGLAESPACAMENTO")]
        public string siglaUnidMedEspacamento { get; set; }

        [Column("SIGLAPRODUTIVIDADE")]
        public string siglaUnidMedProdutividade { get; set; }

        [Column("SIGLASEMEADURA")]
        public string siglaUnidMedSemeadura { get; set; }

        [Column("SIGLASEMEADURAAREA")]
        public string siglaUnidMedSemeaduraArea { get; set; }

        /// <summary>
        /// With no Column attribute, sqlite-net maps this property to a column named CulturaPerene,
        /// and it is stored as an int rather than a bool.
        /// </summary>
        public int CulturaPerene { get; set; }
	
		public override string ToString ()
		{
			return descricao;
		}
    }
}
