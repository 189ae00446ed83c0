/*
 * Maps an expense type keyed by IDDESPESA, with integer Obrigar flags and minimum counts for
 * observation text and images. ToString shows the description.
 */
using SQLite;
using System.Linq.Expressions;

namespace com.pelnedex.crm.domain.despesa
{
	public class Despesa
	{
		[PrimaryKey]
		[Column("IDDESPESA")]
		public long idDespesa { get; set; }
	
		[Column("DESCRICAO")]
		public string descricao { get; set; }
		
		/// <summary>
		/// The Obrigar columns are int rather than bool, so each holds the stored number as it is.
		/// </summary>
		[Column("OBRIGAROBSERVACAO")]
		public int ObrigarObservacao { get; set; }
		
		[Column("QUANTIDADEMINIMAOBSERVACAO")]
		public decimal QuantidadeMinimaObservacao { get; set; }
		
		[Column("OBRIGARDOCUMENTO")]
		public int ObrigarDocumento { get; set; }
		
		[Column("OBRIGARKMATUAL")]
		public int ObrigarKmAtual { get; set; }
		
		[Column("OBRIGARFORNECEDOR")]
		public int ObrigarFornecedor { get; set; }
		
		[Column("OBRIGARANEXOS")]
		public int ObrigarAnexos { get; set; }
		
		[Column("QUANTIDADEMINIMAIMAGEM")]
		public int QuantidadeMinimaImagem { get; set; }
	
		public override string ToString ()
		{
			return descricao;
		}
	}
}
