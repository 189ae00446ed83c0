/*
 * Manages ItemQuestionario rows of one questionario, each with a decimal ordem.
 */
using com.pelnedex.crm.domain.itemquestionario;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.itemquestionario
{
    public interface IItemQuestionarioRepository : IRepository<ItemQuestionario>
    {
        /// <summary>
        /// Returns a nullable decimal, but insertItemQuestionario needs a non-null ordem, so
        /// callers must replace a null first.
        /// </summary>
        decimal? getNextOrdem(long idQuestionario);
        
        bool deleteItemQuestionario(long idItemQuestionario);
        
        decimal? insertItemQuestionario(long idQuestionario, string descricao, bool obrigatorio, decimal ordem);
        
        /// <summary>
        /// The item id comes last here, after the new values.
        /// </summary>
        void updateItemQuestionario(string descricao, bool obrigatorio, decimal ordem, long idItemQuestionario);

        ItemQuestionario findItemQuestionario(long idItemQuestionario);

        List<ItemQuestionario> findItensQuestionario(long idQuestionario);
    }
}
