/*
 * Maps a row keyed by IDCROQUIAREA as a CroquiPonto subtype, adding user, partner, product, check
 * and sync columns and a list of CroquiPonto items.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.croquiponto;
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.croqui
{
	public class Croqui: CroquiPonto
	{
		[PrimaryKey]
		[Column("IDCROQUIAREA")]
		public long idCroqui { get; set; }

        /// <summary>
        /// Ignore keeps this property out of the table mapping, so it is never read from or written
        /// to the database.
        /// </summary>
        [Ignore]
        public string idCroquiAux { get; set; }
	
		[Column("CROQUIPONTO_IDCROQUIAREA")]
		public long croquiPonto_idCroqui { get; set; }
	
		[Column("IDUSUARIO")]
		public long idUsuario { get; set; }
	
		[Column("DATACADASTRO")]
		public DateTime? dataCadastro { get; set; }
	
		[Column("CHECK")]
		public bool check { get; set; }
	
		[Column("IDVINCULO")]
		public long? idVinculo { get; set; }
		
		[Column("IDPARCEIRO")]
		public long? idParceiro { get; set; }

		[Column("NOME")]
		public string parceiro_nome { get; set; }
		
		[Column("PRODUTO_DESCRICAO")]
		public string produto_descricao { get; set; }
		
		[Column("PRODUTO_SIGLA")]
		public string produto_sigla { get; set; }
				
		public List<CroquiPonto> listCroquiPonto { get; set; }

        [Column("SINCRONIZADO")]
        public bool Sincronizado { get; set; }

        /// <summary>
        /// descricao comes from the base class. A null date prints as empty text, and so does a
        /// null partner name.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} - {1} - {2}", dataCadastro, descricao, parceiro_nome ?? "");
        }
	}
}
