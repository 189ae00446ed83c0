using System.Collections.Generic;
using com.pelnedex.crm.domain.receita;
using Domain = com.pelnedex.crm.domain;

namespace com.pelnedex.crm.contracts.receita
{
	/// <summary>
	/// Contract for recipes (receitas) associated with a partner.
	/// </summary>
	public interface IReceitaRepository : IRepository<Domain.receita.Receita>
	{
		/// <returns>
		/// Retorna as receitas associadas ao parceiro, seja associados diretamente ou grupos que contenham os parceiros associados a aquele grupo.
		/// </returns>
		/// <param name='idParceiro'>
		/// Id do parceiro associado
		/// </param>
		List<Domain.receita.Receita> findReceitasAssociadas(long idParceiro);

		/// <returns>
		/// Retorna a receita associada.
		/// </returns>
		/// <param name='idReceita'>
		/// Id da receita.
		/// </param>
		Domain.receita.Receita findReceitaAssociada(long idReceita);
	}
}
