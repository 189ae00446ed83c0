/*
 * Manages OpcaoItemQuestionario options of one ItemQuestionario, each with a valor, an
 * acaoCorretiva flag and an optional peso.
 */
using com.pelnedex.crm.domain.opcaoitemquestionario;
using System.Collections.Generic;

namespace com.pelnedex.crm.contracts.opcaoitemquestionario
{
    public interface IOpcaoItemQuestionarioRepository : IRepository<OpcaoItemQuestionario>
    {        
        bool deleteOpcaoItemQuestionario(long idOpcaoItemQuestionario);

        /// <summary>
        /// Insert returns a nullable decimal, not a long.
        /// </summary>
        decimal? insertOpcaoItemQuestionario(long idItemQuestionario, string valor, bool acaoCorretiva, decimal? peso);

        /// <summary>
        /// Here the option id comes before peso, while insert ends with peso after the values.
        /// </summary>
        void updateOpcaoItemQuestionario(string valor, bool acaoCorretiva, long idOpcaoItemQuestionario, decimal? peso);

        OpcaoItemQuestionario findOpcaoItemQuestionario(long idOpcaoItemQuestionario);

        List<OpcaoItemQuestionario> findOpcoesItemQuestionario(long idItemQuestionario);
    }
}
