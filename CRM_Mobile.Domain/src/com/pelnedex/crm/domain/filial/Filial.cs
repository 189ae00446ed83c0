/*
 * Maps one SQLite row that combines branch, site, company, business group, user-profile and web
 * access-profile ids with their descriptions. The id and nome properties re-expose idFilial and
 * descricaoLocal under other names without adding columns, and ToString shows the site
 * description.
 */
using SQLite;

namespace com.pelnedex.crm.domain.filial
{
	public class Filial
	{
		[ColumnAttribute("IDFILIAL")]
		public long idFilial { get; set; }

		[ColumnAttribute("IDLOCAL")]
		public long idLocal { get; set; }

		[ColumnAttribute("DESCRICAOLOCAL")]
		public string descricaoLocal { get; set; }

		[ColumnAttribute("DESCRICAOPERFIL")]
		public string descricaoPerfil { get; set; }

        [ColumnAttribute("IDUSUARIOPERFIL")]
        public long idUsuarioPerfil { get; set; }

        [ColumnAttribute("IDEMPRESA")]
        public long idEmpresa { get; set; }
        
        [ColumnAttribute("IDGRUPOEMPRESARIAL")]
        public long idGrupoEmpresarial { get; set; }

        [ColumnAttribute("NOMEEMPRESA")]
        public string nomeEmpresa { get; set; }

        [ColumnAttribute("IDPERFILACESSOWEB")]
        public long idPerfilAcessoWeb { get; set; }

        public bool Checked { get; set; }

        /// <summary>
        /// The branch's id and site name under the names the order screens use.
        /// </summary>
        [Ignore]
        public long id { get { return idFilial; } set { idFilial = value; } }

        /// <summary>
        /// Marked Ignore so it adds no column; reading or writing nome goes straight to
        /// descricaoLocal, which ToString also returns.
        /// </summary>
        [Ignore]
        public string nome { get { return descricaoLocal; } set { descricaoLocal = value; } }

		public override string ToString() 
		{
            return descricaoLocal;
		}
	}
}
