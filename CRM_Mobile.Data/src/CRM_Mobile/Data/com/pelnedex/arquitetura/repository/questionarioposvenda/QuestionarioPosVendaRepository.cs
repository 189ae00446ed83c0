/*
 * Loads one post-sale questionnaire with its items as a flat list. Each row repeats the
 * questionnaire's description, validity dates and signature flag next to one item's description,
 * mandatory flag, order and type. It is reached through the shared Instance.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvenda;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.questionarioposvendaaplicado;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using System.Collections.Generic;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.questionarioposvenda
{
    public class QuestionarioPosVendaRepository : Repository
    {

        private static QuestionarioPosVendaRepository _Instance;

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        public static QuestionarioPosVendaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new QuestionarioPosVendaRepository();
                }
                return _Instance;
            }
        }

        public List<QuestionarioPosVenda> GetQuestionariosPosVenda(long IDQuestionarioPosVenda)
        {
            // Because of the INNER JOIN, a questionnaire with no items returns no rows at all.
            // Rows come ordered by item ORDEM, and the aliases give the two DESCRICAO columns
            // distinct names so both survive the mapping.
            string SQL = @"SELECT Q.IDQUESTIONARIOPOSVENDA AS IDQUESTIONARIOPOSVENDA,
                                   Q.DESCRICAO AS QUESTIONARIOPOSVENDADESCRICAO,
                                   Q.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                   Q.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                   Q.ASSINAR AS ASSINAR,
                                   I.IDITEMQUESTIONARIOPOSVENDA AS IDITEMQUESTIONARIOPOSVENDA,
                                   I.DESCRICAO AS ITEMQUESTIONARIOPOSVENDADESCRICAO,
                                   I.OBRIGATORIO AS OBRIGATORIO,
                                   I.ORDEM AS ITEMQUESTIONARIOPOSVENDAORDEM,
                                   I.TIPO AS ITEMQUESTIONARIOPOSVENDATIPO
                            FROM QUESTIONARIOPOSVENDA Q
                            INNER JOIN ITEMQUESTIONARIOPOSVENDA I ON I.IDQUESTIONARIOPOSVENDA = Q.IDQUESTIONARIOPOSVENDA
                            WHERE Q.IDQUESTIONARIOPOSVENDA = ?
                            ORDER BY I.ORDEM";
            return Select<QuestionarioPosVenda>(SQL, IDQuestionarioPosVenda);
        }
    }
}
