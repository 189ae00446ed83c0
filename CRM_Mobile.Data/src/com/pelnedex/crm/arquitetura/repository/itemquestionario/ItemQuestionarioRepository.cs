/*
 * Lists the items of one questionnaire from ITEMQUESTIONARIO, sorted by their ORDEM column. One
 * shared instance is created on first access.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.itemquestionario;
using com.pelnedex.crm.domain.itemquestionario;
using System;
using System.Collections.Generic;
using System.Text;

namespace com.pelnedex.crm.arquitetura.repository.itemquestionario
{
    public partial class ItemQuestionarioRepository : Repository<ItemQuestionario>, IItemQuestionarioRepository
    {
        private static ItemQuestionarioRepository _Instance;
        public static ItemQuestionarioRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new ItemQuestionarioRepository();

                return _Instance;
            }
        }

        public List<ItemQuestionario> findItensQuestionario(long idQuestionario)
        {
            String sql = new StringBuilder()
                                  .AppendLine("SELECT IDITEMQUESTIONARIO, DESCRICAO, OBRIGATORIO, IDQUESTIONARIO, ORDEM, VALORNUMERICO")
                                  .AppendLine("   FROM ITEMQUESTIONARIO")
                                  .AppendLine("   WHERE IDQUESTIONARIO = ? ")
                                  .ToString();

            // The ordering clause is passed separately, so items come back in ORDEM sequence. A
            // questionnaire with no items gives an empty result.
            return Select<ItemQuestionario>(sql, new object[] { idQuestionario }, " ORDER BY ORDEM ");
        }
    }
}
