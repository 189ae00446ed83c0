/*
 * Reads the answer options of one post-sale questionnaire item from the
 * OPCAOITEMQUESTIONARIOPOSVENDA table using the base Repository's Select helper. Callers reach it
 * through the shared Instance property, and the single query binds the item ID to its one
 * placeholder.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvenda;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using System.Collections.Generic;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.opcaoitemquestionarioposvenda
{
    public class OpcaoItemQuestionarioPosVendaRepository : Repository
    {

        private static OpcaoItemQuestionarioPosVendaRepository _Instance;

        /// <summary>
        /// Creates one instance lazily on first access and returns that same object on every later
        /// call.
        /// </summary>
        public static OpcaoItemQuestionarioPosVendaRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new OpcaoItemQuestionarioPosVendaRepository();
                }
                return _Instance;
            }
        }

        public List<OpcaoItemQuestionarioPosVenda> GetOpcoesItemQuestionarioPosVenda(long IDItemQuestionarioPosVenda)
        {
            // Rows are sorted ascending by ORDEM, so options appear in their configured order,
            // e.g. ORDEM 1, 2, 3.
            string SQL = @"SELECT IDOPCAOITEMQUESTIONARIOPOSVENDA,
                                   VALOR,
                                   IDITEMQUESTIONARIOPOSVENDA,
                                   ORDEM
                              FROM OPCAOITEMQUESTIONARIOPOSVENDA
                              WHERE IDITEMQUESTIONARIOPOSVENDA = ? 
                              ORDER BY ORDEM";
            return Select<OpcaoItemQuestionarioPosVenda>(SQL, IDItemQuestionarioPosVenda);
        }
    }
}
