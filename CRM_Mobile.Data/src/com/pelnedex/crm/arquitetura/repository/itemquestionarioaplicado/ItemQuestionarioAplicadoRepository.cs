/*
 * Stores the answers given to the items of an applied questionnaire and reads them back together
 * with the item text and the chosen option. Inserts take their key from
 * DralaTra.getInstance().getNextID, and updates locate the row by that key. The read query starts
 * from the questionnaire, so items without an answer still appear.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.itemquestionarioaplicado;
using com.pelnedex.crm.domain.itemquestionarioaplicado;
using System;
using System.Collections.Generic;
using System.Text;

namespace com.pelnedex.crm.arquitetura.repository.itemquestionarioaplicado
{
    public partial class ItemQuestionarioAplicadoRepository : Repository<ItemQuestionarioAplicado>, IItemQuestionarioAplicadoRepository
    {
        private static ItemQuestionarioAplicadoRepository _Instance;
        public static ItemQuestionarioAplicadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ItemQuestionarioAplicadoRepository();

                return _Instance;
            }
        }

        public long? insertItemQuestionarioAplicado(long idQuestionarioAplicado, long idItemQuestionario, long? idOpcaoItemQuestionario, String valor, String observacao)
        {
            // A result of 0 means no id was issued. In that case nothing is inserted and null is
            // returned.
            long lID = DralaTra.getInstance().getNextID("ITEMQUESTIONARIOAPLICADO");
            if (lID == 0)
                return null;

            String sql = new StringBuilder()
                .AppendLine("INSERT INTO ITEMQUESTIONARIOAPLICADO (IDITEMQUESTIONARIOAPLICADO, IDQUESTIONARIOAPLICADO, IDITEMQUESTIONARIO, IDOPCAOITEMQUESTIONARIO, VALOR, OBSERVACAO) VALUES (?,?,?,?,?,?) ")
                .ToString();

            // The values follow the column order, with the new id first. The caller receives that
            // id to use in later updates.
            Execute(sql, new object[] { lID, idQuestionarioAplicado, idItemQuestionario, idOpcaoItemQuestionario, valor, observacao }, true);
            return lID;
        }

        public void updateItemQuestionarioAplicado(long? idOpcaoItemQuestionario, String valor, String observacao, long idItemQuestionarioAplicado)
        {

            String sql = new StringBuilder()
               .AppendLine("UPDATE ITEMQUESTIONARIOAPLICADO SET IDOPCAOITEMQUESTIONARIO = ?, VALOR = ?, OBSERVACAO = ? WHERE IDITEMQUESTIONARIOAPLICADO = ? ")
               .ToString();

            // The key goes last to match the WHERE placeholder. A null option id is bound as
            // given.
            Execute(sql, new object[] { idOpcaoItemQuestionario, valor, observacao, idItemQuestionarioAplicado }, true);
        }

        /// <summary>
        /// Returns every item of the questionnaire, joined with its answer in the given application
        /// where one exists. The LEFT JOINs keep unanswered items with null answer columns. A
        /// questionnaire never applied, or a new application, still lists all its items.
        /// </summary>
        public List<ItemQuestionarioAplicado> findItensQuestionarioAplicado(long idQuestionario, long? idQuestionarioAplicado)
        {
            // The answer VALOR and the option VALOR are given separate aliases so that the two
            // columns stay distinct. QA.IDQUESTIONARIOAPLICADO comes back null when the
            // application does not join.
            String sql = new StringBuilder()
                            .AppendLine("SELECT IQA.IDITEMQUESTIONARIOAPLICADO AS IDITEMQUESTIONARIOAPLICADO, QA.IDQUESTIONARIOAPLICADO AS IDQUESTIONARIOAPLICADO, IQ.IDITEMQUESTIONARIO AS IDITEMQUESTIONARIO, IQA.IDOPCAOITEMQUESTIONARIO AS IDOPCAOITEMQUESTIONARIO, IQA.VALOR AS ITEMQUESTIONARIOAPLICADOVALOR, IQA.OBSERVACAO AS OBSERVACAO, ")
                            .AppendLine("  IQ.DESCRICAO AS ITEMQUESTIONARIODESCRICAO, OIQ.VALOR AS OPCAOITEMQUESTIONARIOVALOR, Q.DESCRICAO AS QUESTIONARIODESCRICAO, IQ.OBRIGATORIO AS OBRIGATORIO, ")
                            .AppendLine("  OIQ.ACAOCORRETIVA AS ACAOCORRETIVA ")
                            .AppendLine(" FROM QUESTIONARIO  Q ")
                            .AppendLine("  INNER JOIN ITEMQUESTIONARIO IQ ON IQ.IDQUESTIONARIO = Q.IDQUESTIONARIO ")
                            .AppendLine("  LEFT JOIN QUESTIONARIOAPLICADO QA ON Q.IDQUESTIONARIO = QA.IDQUESTIONARIO AND QA.IDQUESTIONARIOAPLICADO = ? ")
                            .AppendLine("  LEFT JOIN ITEMQUESTIONARIOAPLICADO IQA ON IQA.IDQUESTIONARIOAPLICADO = QA.IDQUESTIONARIOAPLICADO AND IQA.IDITEMQUESTIONARIO = IQ.IDITEMQUESTIONARIO ")
                            .AppendLine("  LEFT JOIN OPCAOITEMQUESTIONARIO OIQ ON OIQ.IDOPCAOITEMQUESTIONARIO = IQA.IDOPCAOITEMQUESTIONARIO")
                            .AppendLine(" WHERE ")
                            .AppendLine(" Q.IDQUESTIONARIO = ?")
                    .ToString();

            // The first value binds the application id and the second the questionnaire id.
            // Without an application id, -1 is bound, so no application joins and items carry no answers.
            return Select<ItemQuestionarioAplicado>(sql, new object[] { (idQuestionarioAplicado.HasValue ? (decimal)idQuestionarioAplicado.Value : -1), idQuestionario }, " ORDER BY IQ.ORDEM");
        }
    }
}
