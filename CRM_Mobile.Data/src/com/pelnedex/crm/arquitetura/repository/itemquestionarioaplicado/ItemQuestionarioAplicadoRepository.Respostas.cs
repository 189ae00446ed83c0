using com.pelnedex.crm.domain.itemquestionarioaplicado;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.itemquestionarioaplicado
{
    public partial class ItemQuestionarioAplicadoRepository
    {
        /// <summary>
        /// Corrective actions of the answer go first, since they refer to it.
        /// </summary>
        public bool deleteItemQuestionarioAplicado(long idItemQuestionarioAplicado)
        {
            Delete("ACAOCORRETIVA", "IDITEMQUESTIONARIOAPLICADO", idItemQuestionarioAplicado);
            return Delete("ITEMQUESTIONARIOAPLICADO", "IDITEMQUESTIONARIOAPLICADO", idItemQuestionarioAplicado);
        }

        /// <summary>
        /// One stored answer with its question and chosen option; null when there is none.
        /// </summary>
        public ItemQuestionarioAplicado findItemQuestionarioAplicado(long idItemQuestionarioAplicado)
        {
            return Select<ItemQuestionarioAplicado>(@"SELECT IQA.IDITEMQUESTIONARIOAPLICADO AS IDITEMQUESTIONARIOAPLICADO, IQA.IDQUESTIONARIOAPLICADO AS IDQUESTIONARIOAPLICADO,
                                                             IQA.IDITEMQUESTIONARIO AS IDITEMQUESTIONARIO, IQA.IDOPCAOITEMQUESTIONARIO AS IDOPCAOITEMQUESTIONARIO,
                                                             IQA.VALOR AS ITEMQUESTIONARIOAPLICADOVALOR, IQA.OBSERVACAO AS OBSERVACAO, IQ.DESCRICAO AS ITEMQUESTIONARIODESCRICAO,
                                                             IQ.OBRIGATORIO AS OBRIGATORIO, OIQ.VALOR AS OPCAOITEMQUESTIONARIOVALOR
                                                        FROM ITEMQUESTIONARIOAPLICADO IQA
                                                       INNER JOIN ITEMQUESTIONARIO IQ ON IQ.IDITEMQUESTIONARIO = IQA.IDITEMQUESTIONARIO
                                                        LEFT JOIN OPCAOITEMQUESTIONARIO OIQ ON OIQ.IDOPCAOITEMQUESTIONARIO = IQA.IDOPCAOITEMQUESTIONARIO
                                                       WHERE IQA.IDITEMQUESTIONARIOAPLICADO = ?", new object[] { idItemQuestionarioAplicado })?.FirstOrDefault();
        }
    }
}
