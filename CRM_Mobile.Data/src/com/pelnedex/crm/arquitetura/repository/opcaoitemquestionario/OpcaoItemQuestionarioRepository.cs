/*
 * Reads the answer options of a questionnaire item from OPCAOITEMQUESTIONARIO. Each row is mapped
 * to an OpcaoItemQuestionario through the inherited generic Select. Callers reach it through one
 * lazily created shared instance.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.contracts.opcaoitemquestionario;
using com.pelnedex.crm.domain.opcaoitemquestionario;

namespace com.pelnedex.crm.arquitetura.repository.opcaoitemquestionario
{
    public partial class OpcaoItemQuestionarioRepository : Repository<OpcaoItemQuestionario>, IOpcaoItemQuestionarioRepository, IRepository<OpcaoItemQuestionario>
    {
        private static OpcaoItemQuestionarioRepository _Instance;

        /// <summary>
        /// Built on first access and returned unchanged afterwards.
        /// </summary>
        public static OpcaoItemQuestionarioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new OpcaoItemQuestionarioRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Returns the options whose IDITEMQUESTIONARIO matches the argument, sorted by VALOR in
        /// ascending order. The id is bound to the query's single placeholder, and the rows carry
        /// the value, corrective action, item id and weight of each option.
        /// </summary>
        public List<OpcaoItemQuestionario> findOpcoesItemQuestionario(long idItemQuestionario)
        {
            return this.Select<OpcaoItemQuestionario>(@"SELECT IDOPCAOITEMQUESTIONARIO,
                                                                                           VALOR,
                                                                                           ACAOCORRETIVA,
                                                                                           IDITEMQUESTIONARIO,
                                                                                           PESO
                                                                                      FROM OPCAOITEMQUESTIONARIO
                                                                                     WHERE IDITEMQUESTIONARIO = ?
                                                                                    ORDER BY VALOR ASC", new Object[] { idItemQuestionario }, "");
        }
    }

}
