using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.questionarioaplicado;
using System.Collections.Generic;

namespace com.pelnedex.crm.arquitetura.repository.questionarioaplicado
{
    public partial class QuestionarioAplicadoRepository
    {
        /// <summary>
        /// The applied questionnaires of the logged-in user's visits, with the same columns and
        /// joins as the lookup by id.
        /// </summary>
        public List<QuestionarioAplicado> findQuestionarioAplicado()
        {
            return this.Select<QuestionarioAplicado>(
                                                 "SELECT QA.IDQUESTIONARIOAPLICADO AS IDQUESTIONARIOAPLICADO, " +
                                                        "QA.IDQUESTIONARIOUSUARIO AS IDQUESTIONARIOUSUARIO, " +
                                                        "QA.IDQUESTIONARIOPARCEIRO AS IDQUESTIONARIOPARCEIRO, " +
                                                        "QA.IDATENDIMENTO AS IDATENDIMENTO, " +
                                                        "QA.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO, " +
                                                        "PARCEIRO.NOME AS PARCEIRO_NOME, " +
                                                        "QA.IDQUESTIONARIO AS IDQUESTIONARIO, " +
                                                        "Q.REQUERPROPRIEDADE AS REQUERPROPRIEDADE, " +
                                                        "QA.IDTALHAO AS IDTALHAO " +
                                                 " FROM QUESTIONARIOAPLICADO QA " +
                                                 " INNER JOIN QUESTIONARIO Q ON Q.IDQUESTIONARIO = QA.IDQUESTIONARIO " +
                                                 " INNER JOIN ATENDIMENTO ON QA.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO " +
                                                 " INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO " +
                                                 " WHERE ATENDIMENTO.IDUSUARIO = ? ", new object[] { MobileContext.Instance.getIdUsuario() });
        }
    }
}
