using com.pelnedex.crm.domain.questionario;
using Domain = com.pelnedex.crm.domain;

namespace com.pelnedex.crm.contracts.questionario
{
	/// <summary>
	/// Contract for reading questionnaires by primary key, on top of the generic repository
	/// operations.
	/// </summary>
	public interface IQuestionarioRepository : IRepository<Domain.questionario.Questionario>
	{
        /// <returns>
        /// Retorna o questionário pela PK.
        /// </returns>
        /// <param name='idQuestionario'>
        /// O id do questionario
        /// </param>
        Domain.questionario.Questionario findQuestionario(long idQuestionario);
	}
}
