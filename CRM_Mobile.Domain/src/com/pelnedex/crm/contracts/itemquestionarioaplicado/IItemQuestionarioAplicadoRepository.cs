/*
 * Manages ItemQuestionarioAplicado rows, each linking a questionario aplicado to an
 * ItemQuestionario, with an optional chosen option, a free value and an observacao.
 */
using System.Collections.Generic;
using com.pelnedex.crm.domain.itemquestionarioaplicado;

namespace com.pelnedex.crm.contracts.itemquestionarioaplicado
{
    public interface IItemQuestionarioAplicadoRepository : IRepository<ItemQuestionarioAplicado>
    {

        bool deleteItemQuestionarioAplicado(long idItemQuestionarioAplicado);

        long? insertItemQuestionarioAplicado(long idQuestionarioAplicado, long idItemQuestionario, long? idOpcaoItemQuestionario, string valor, string observacao);

        /// <summary>
        /// The row id comes last, after the values, while insert starts with the parent ids.
        /// idOpcaoItemQuestionario is nullable in both.
        /// </summary>
        void updateItemQuestionarioAplicado(long? idOpcaoItemQuestionario, string valor, string observacao, long idItemQuestionarioAplicado);

        ItemQuestionarioAplicado findItemQuestionarioAplicado(long idItemQuestionarioAplicado);

        /// <summary>
        /// idQuestionario is required but idQuestionarioAplicado is nullable.
        /// </summary>
        List<ItemQuestionarioAplicado> findItensQuestionarioAplicado(long idQuestionario, long? idQuestionarioAplicado);
    }
}
