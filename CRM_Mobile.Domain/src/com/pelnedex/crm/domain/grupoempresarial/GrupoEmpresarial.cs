/*
 * Maps one business-group row keyed by idGrupoEmpresarial, with integer code, description,
 * administrator id and ERP key; ToString is not overridden, so it prints the type name.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.grupoempresarial
{
	public class GrupoEmpresarial
	{
		[PrimaryKeyAttribute]
		[ColumnAttribute("IDGRUPOEMPRESARIAL")]
		public long idGrupoEmpresarial  { get; set; }

		[ColumnAttribute("CODIGO")]
		public int codigo { get; set; }

		[ColumnAttribute("DESCRICAO")]
		public string descricao  { get; set; }

		[ColumnAttribute("IDADMINISTRADOR")]
		public long idAdministrador { get; set; }

        [ColumnAttribute("CHAVEERP")]
        public String chaveErp { get; set; }
    }
}
