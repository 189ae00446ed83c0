/*
 * Maps a holiday for a business group and branch, with day, month and year as separate integers
 * plus a nullable full date. ToString shows the description.
 */
using System;
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.feriado
{
	public class Feriado
	{
		[Column("IDFERIADO")]
		public long IDFeriado { get; set; }
	
		[Column("IDGRUPOEMPRESARIAL")]
		public long IDGrupoEmpresarial { get; set; }
	
		[Column("IDFILIAL")]
		public long IDFilial { get; set; }
	
		[Column("DESCRICAO")]
		public string Descricao { get; set; }
	
		[Column("DIA")]
		public int Dia { get; set; }
	
		[Column("MES")]
		public int Mes { get; set; }
	
		[Column("ANO")]
		public int Ano { get; set; }
	
		/// <summary>
		/// This property maps column DATAFERIADO, so the property name and the column name differ.
		/// </summary>
		[Column("DATAFERIADO")]
		public DateTime? Data { get; set; }

        public override string ToString()
        {
            return Descricao;
        }
				
	}
}
