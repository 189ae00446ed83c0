/*
 * Stores and reads which option was chosen for an answered post-sale questionnaire item. Salvar
 * turns a missing ID into 0 and asks ExisteOpcaoItemQuestionarioPosVendaAplicado whether that ID
 * already has a row. It then either updates that row, or draws a new ID and inserts one.
 * GetOpcaoItemQuestionarioPosVendaAplicado looks up the saved choice by applied item, and
 * GetOpcoesItemQuestionarioPosVendaRespondidos reads an item's option rows into the applied-option
 * type. All access goes through the shared Instance and the base Repository helpers.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvenda;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.opcaoitemquestionarioposvendaaplicado;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.opcaoitemquestionarioposvendaaplicado
{
    public class OpcaoItemQuestionarioPosVendaAplicadoRepository : Repository
    {

        private static OpcaoItemQuestionarioPosVendaAplicadoRepository _Instance;

        /// <summary>
        /// The single instance is created lazily on first read and reused afterwards, as in the
        /// other repositories.
        /// </summary>
        public static OpcaoItemQuestionarioPosVendaAplicadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new OpcaoItemQuestionarioPosVendaAplicadoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns true when the write reports at least one affected row. The object passed in is
        /// changed in place, so after an insert the caller sees the newly assigned ID.
        /// </summary>
        public bool Salvar(OpcaoItemQuestionarioPosVendaAplicado opcaoItemQuestionarioPosVendaAplicado)
        {
            List<Object> param = new List<object>();
            string sql = null;

            bool blnRetorno = true;

            // A null ID becomes 0 so the existence check below can read .Value. Only -1 skips the
            // query there, so 0 is looked up like any other ID; unless a row with ID 0 exists,
            // this leads to the insert path.
            opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVendaAplicado = opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVendaAplicado.HasValue ? opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVendaAplicado : 0;

            var operacao = ExisteOpcaoItemQuestionarioPosVendaAplicado(opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVendaAplicado) ? global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update : global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert;

            if (operacao == global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert)
            {
                // New IDs are requested from DralaTra under the key QUESTIONARIOPOSVENDAAPLICADO,
                // the same key QuestionarioPosVendaAplicadoRepository uses for applied
                // questionnaires.
                opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVendaAplicado = Convert.ToInt64(DralaTra.getInstance().getNextID("QUESTIONARIOPOSVENDAAPLICADO"));
            }

            // An existing row is updated with the current item and chosen option.
            if (operacao == global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Update)
            {
                sql = @"UPDATE OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO SET IDITEMQUESTIONARIOPOSVENDAAPLICADO = ?, IDOPCAOITEMQUESTIONARIOPOSVENDA = ?
                                                             WHERE IDOPCAOITEMQUESTIONARIOPOSVENDAAPLICADO = ?";

                // Parameter order must follow the placeholders: the two SET columns first, then
                // the row ID for the WHERE clause.
                param.Add(opcaoItemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado);
                param.Add(opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVenda);
                param.Add(opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVendaAplicado);

                // The update goes through the same Insert helper as the insert branch, and success
                // is again judged by a count above zero.
                blnRetorno = Insert(sql, param.ToArray(), true, true) > 0;
            }
            else if (operacao == global::com.pelnedex.crm.utils.enuns.DCTipoOperacao.Insert)
            {
                sql = @"INSERT INTO OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO(IDOPCAOITEMQUESTIONARIOPOSVENDAAPLICADO, IDITEMQUESTIONARIOPOSVENDAAPLICADO, IDOPCAOITEMQUESTIONARIOPOSVENDA)
                                                             VALUES (?,?,?)";

                // Here the new ID comes first, matching the column list of the INSERT.
                param.Add(opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVendaAplicado);
                param.Add(opcaoItemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado);
                param.Add(opcaoItemQuestionarioPosVendaAplicado.IDOpcaoItemQuestionarioPosVenda);

                blnRetorno = Insert(sql, param.ToArray(), true, true) > 0;
            }

            return blnRetorno;
        }

        /// <summary>
        /// Returns false at once for -1 without touching the database. Any other value must be
        /// non-null, because .Value is read for the query parameter. A row counts as present when
        /// COUNT(1) is above zero.
        /// </summary>
        public bool ExisteOpcaoItemQuestionarioPosVendaAplicado(long? IDOpcaoItemQuestionarioPosVendaAplicado)
        {
            if (IDOpcaoItemQuestionarioPosVendaAplicado == -1)
                return false;

            return ExecuteScalar<long>("SELECT COUNT(1) FROM OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO WHERE IDOPCAOITEMQUESTIONARIOPOSVENDAAPLICADO = ?", IDOpcaoItemQuestionarioPosVendaAplicado.Value) > 0;
        }

        /// <summary>
        /// Filters by the applied item, not by the applied option ID. FirstOrDefault keeps only the
        /// first match and gives the type's default when the item has no saved choice.
        /// </summary>
        public OpcaoItemQuestionarioPosVendaAplicado GetOpcaoItemQuestionarioPosVendaAplicado(long? IDItemQuestionarioPosVendaAplicado)
        {
            string SQL = @" SELECT IDOPCAOITEMQUESTIONARIOPOSVENDAAPLICADO, 
                                    IDITEMQUESTIONARIOPOSVENDAAPLICADO, 
                                    IDOPCAOITEMQUESTIONARIOPOSVENDA
                               FROM OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO 
                               WHERE IDITEMQUESTIONARIOPOSVENDAAPLICADO = ?";

            return base.Select<OpcaoItemQuestionarioPosVendaAplicado>(SQL, IDItemQuestionarioPosVendaAplicado).FirstOrDefault();
        }

        public List<OpcaoItemQuestionarioPosVendaAplicado> GetOpcoesItemQuestionarioPosVendaRespondidos(long IDItemQuestionarioPosVenda)
        {
            // Reads the item's configured option rows with no ORDER BY and maps them into
            // OpcaoItemQuestionarioPosVendaAplicado rather than the plain option type.
            string SQL = @"SELECT IDOPCAOITEMQUESTIONARIOPOSVENDA,
                                   VALOR,
                                   IDITEMQUESTIONARIOPOSVENDA,
                                   ORDEM
                              FROM OPCAOITEMQUESTIONARIOPOSVENDA
                              WHERE IDITEMQUESTIONARIOPOSVENDA = ? ";
            return Select<OpcaoItemQuestionarioPosVendaAplicado>(SQL, IDItemQuestionarioPosVenda);
        }
    }
}
