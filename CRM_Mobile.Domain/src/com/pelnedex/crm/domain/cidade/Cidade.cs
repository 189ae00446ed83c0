/*
 * Maps a city row: id, optional code, description, a CIDADE text, the UF column as sigla and an
 * optional state id. ToString joins the description and sigla with a dash.
 */
using System.Collections.Generic;
using SQLite;
using com.pelnedex.crm.domain.unidadefederativa;
using com.pelnedex.crm.domain.local;

namespace com.pelnedex.crm.domain.cidade
{
    public class Cidade
    {
        [Column("IDCIDADE")]
        public long idCidade { get; set; }
        [Column("CODIGO")]
        public int? codigo { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("UF")]
        public string sigla { get; set; }
        [Column("CIDADE")]
		public string cidade { get; set; }
        [Column("IDUNIDADEFEDERATIVA")]
        public long? idUnidadeFederativa { get; set; }
        /// <summary>
        /// Nothing in this class fills these object references or the list.
        /// </summary>
        public UnidadeFederativa unidadeFederativa { get; set; }
        public Local local { get; set; }
        public List<Local> listLocal { get; set; }

        public override string ToString()
        {
            return this.descricao + " - " + this.sigla;
        }
        
    }
}
