/*
 * Stores and reads the answers given to post-sale questionnaire items in
 * ITEMQUESTIONARIOPOSVENDAAPLICADO. Salvar first calls ExisteItemQuestionarioPosVendaAplicado to
 * decide between INSERT and UPDATE. The Get methods read answers either by their parent IDs or by
 * joining with the applied questionnaire and the question definition. Excluir removes an answer's
 * option rows before the answer itself. Callers use the lazily created Instance property.
 */
using com.pelnedex.crm.arquitetura.repository;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.itemquestionarioposvendaaplicado;
using com.pelnedex.crm.utils.enuns;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.cm.geral;
using System;
using System.Linq;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.repository.itemquestionarioposvendaaplicado
{
    public class ItemQuestionarioPosVendaAplicadoRepository : Repository
    {
        private static ItemQuestionarioPosVendaAplicadoRepository _Instance;
        public static ItemQuestionarioPosVendaAplicadoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new ItemQuestionarioPosVendaAplicadoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns true when the chosen statement reports at least one affected row. On insert, the
        /// entity's ID is replaced with a freshly fetched one before the INSERT runs.
        /// </summary>
        public bool Salvar(ItemQuestionarioPosVendaAplicado itemQuestionarioPosVendaAplicado)
        {
            List<object> lstParams = new List<object>();
            string sql = null;
            bool retorno = true;
            // The insert-or-update choice depends on whether the row actually exists, not just on
            // a sentinel. For example, ID -1 gives false with no query, so the record is inserted.
            // ID 57 with no matching row gives count 0, so it is also inserted, and 57 is replaced
            // by a new ID.
            DCTipoOperacao tipoOperacao = ExisteItemQuestionarioPosVendaAplicado(itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado) ? DCTipoOperacao.Update : DCTipoOperacao.Insert;

            if (tipoOperacao == DCTipoOperacao.Insert)
            {
                // getNextID's result is converted with Convert.ToInt64 to fit the long? property.
                itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado =
                    Convert.ToInt64(DralaTra.getInstance().getNextID("QUESTIONARIOPOSVENDAAPLICADO"));
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.Insert:

                    // The five values below are added in the same order as the column list: new
                    // ID, applied questionnaire, question, observation, value.
                    sql = @"INSERT INTO ITEMQUESTIONARIOPOSVENDAAPLICADO(IDITEMQUESTIONARIOPOSVENDAAPLICADO, IDQUESTIONARIOPOSVENDAAPLICADO, IDITEMQUESTIONARIOPOSVENDA, OBSERVACAO, VALOR)
                                                             VALUES (?,?,?,?, ?)";

                    lstParams.Add(itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado);
                    lstParams.Add(itemQuestionarioPosVendaAplicado.IDQuestionarioPosVendaAplicado);
                    lstParams.Add(itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVenda);
                    lstParams.Add(itemQuestionarioPosVendaAplicado.Observacao);
                    lstParams.Add(itemQuestionarioPosVendaAplicado.Valor);
                    retorno = base.Insert(sql, lstParams.ToArray(), true, true) > 0;
                    break;

                case DCTipoOperacao.Update:

                    // Only OBSERVACAO and VALOR change on update. The parent questionnaire and
                    // question IDs of an existing answer stay as stored.
                    sql = @"UPDATE ITEMQUESTIONARIOPOSVENDAAPLICADO SET
                                        OBSERVACAO = ?,
                                        VALOR = ?
                                  WHERE IDITEMQUESTIONARIOPOSVENDAAPLICADO = ?";

                    // Parameter order follows the SET clause and then the WHERE, so the ID must
                    // stay last.
                    lstParams.Add(itemQuestionarioPosVendaAplicado.Observacao);
                    lstParams.Add(itemQuestionarioPosVendaAplicado.Valor);
                    lstParams.Add(itemQuestionarioPosVendaAplicado.IDItemQuestionarioPosVendaAplicado);
                    retorno = base.Execute(sql, lstParams.ToArray(), true) > 0;
                    break;
            }
            return retorno;
        }

        /// <summary>
        /// -1 means never saved and short-circuits to false without touching the database. A null
        /// ID does not equal -1, so it goes on to the query. COUNT(1) is read as decimal, and any
        /// count above zero means the row exists.
        /// </summary>
        public bool ExisteItemQuestionarioPosVendaAplicado(long? IDItemQuestionarioPosVendaAplicado)
        {
            if (IDItemQuestionarioPosVendaAplicado == -1) return false;

            return base.ExecuteScalar<decimal>(@"SELECT COUNT(1) FROM ITEMQUESTIONARIOPOSVENDAAPLICADO WHERE IDITEMQUESTIONARIOPOSVENDAAPLICADO = ?", IDItemQuestionarioPosVendaAplicado) > 0;
        }

        /// <summary>
        /// Both IDs are formatted into the SQL text. The list is null-checked before
        /// FirstOrDefault, so the result is null when there is no list or no matching row.
        /// </summary>
        public ItemQuestionarioPosVendaAplicado GetItemQuestionarioPosVendaAplicado(long? IDQuestionarioPosVendaAplicado, long? IDItemQuestionarioPosVenda)
        {
            String sql = String.Format(@" SELECT IDITEMQUESTIONARIOPOSVENDAAPLICADO, 
                                    IDQUESTIONARIOPOSVENDAAPLICADO, 
                                    IDITEMQUESTIONARIOPOSVENDA, 
                                    OBSERVACAO, 
                                    VALOR 
                               FROM ITEMQUESTIONARIOPOSVENDAAPLICADO 
                               WHERE IDQUESTIONARIOPOSVENDAAPLICADO = {0}
                                 AND IDITEMQUESTIONARIOPOSVENDA = {1}", IDQuestionarioPosVendaAplicado, IDItemQuestionarioPosVenda);
            List<ItemQuestionarioPosVendaAplicado> itensQuestionario = Select<ItemQuestionarioPosVendaAplicado>(sql);
            return itensQuestionario == null ? null : itensQuestionario.FirstOrDefault();
        }

        /// <summary>
        /// Returns the answers to one question inside one service record (IDATENDIMENTO). The join
        /// with ITEMQUESTIONARIOPOSVENDA on both questionnaire and item restricts results to
        /// questions of the given TIPO. All four arguments are formatted into the SQL text.
        /// </summary>
        public List<ItemQuestionarioPosVendaAplicado> GetItensQuestionarioRespondido(long? IDQuestionarioPosVenda, decimal Tipo, long? IDItemQuestionarioPosVenda, long? IDAtendimento)
        {
            string sql = String.Format(@"SELECT QA.IDQUESTIONARIOPOSVENDAAPLICADO AS IDQUESTIONARIOPOSVENDAAPLICADO, 
                                   QA.IDQUESTIONARIOPOSVENDA AS IDQUESTIONARIOPOSVENDA, 
                                   IDATENDIMENTO,
                                   IQ.IDITEMQUESTIONARIOPOSVENDA,
                                   IT.TIPO,
                                   IQ.VALOR,
                                   IQ.OBSERVACAO
                              FROM QUESTIONARIOPOSVENDAAPLICADO QA
                              INNER JOIN ITEMQUESTIONARIOPOSVENDAAPLICADO IQ ON IQ.IDQUESTIONARIOPOSVENDAAPLICADO = QA.IDQUESTIONARIOPOSVENDAAPLICADO
                              INNER JOIN ITEMQUESTIONARIOPOSVENDA IT ON IT.IDQUESTIONARIOPOSVENDA = QA.IDQUESTIONARIOPOSVENDA AND IT.IDITEMQUESTIONARIOPOSVENDA = IQ.IDITEMQUESTIONARIOPOSVENDA
                             WHERE QA.IDQUESTIONARIOPOSVENDA = {0}
                               AND IT.TIPO = {1}
                               AND IQ.IDITEMQUESTIONARIOPOSVENDA = {2}
                               AND QA.IDATENDIMENTO = {3}", IDQuestionarioPosVenda, Tipo, IDItemQuestionarioPosVenda, IDAtendimento);

            return Select<ItemQuestionarioPosVendaAplicado>(sql);
        }

        /// <summary>
        /// Same join as GetItensQuestionarioRespondido but filtered only by questionnaire and TIPO,
        /// so answers from every service record and every question of that type are returned.
        /// OBSERVACAO is not selected here.
        /// </summary>
        public List<ItemQuestionarioPosVendaAplicado> GetItensQuestionarioRespondido_selecao(long? IDQuestionarioPosVenda, decimal Tipo)
        {
            string sql = String.Format(@"SELECT QA.IDQUESTIONARIOPOSVENDAAPLICADO AS IDQUESTIONARIOPOSVENDAAPLICADO, 
                                   QA.IDQUESTIONARIOPOSVENDA AS IDQUESTIONARIOPOSVENDA, 
                                   IDATENDIMENTO,
                                   IQ.IDITEMQUESTIONARIOPOSVENDA,
                                   IT.TIPO,
                                   IQ.VALOR
                              FROM QUESTIONARIOPOSVENDAAPLICADO QA
                              INNER JOIN ITEMQUESTIONARIOPOSVENDAAPLICADO IQ ON IQ.IDQUESTIONARIOPOSVENDAAPLICADO = QA.IDQUESTIONARIOPOSVENDAAPLICADO
                              INNER JOIN ITEMQUESTIONARIOPOSVENDA IT ON IT.IDQUESTIONARIOPOSVENDA = QA.IDQUESTIONARIOPOSVENDA AND IT.IDITEMQUESTIONARIOPOSVENDA = IQ.IDITEMQUESTIONARIOPOSVENDA
                             WHERE QA.IDQUESTIONARIOPOSVENDA = {0}
                               AND IT.TIPO = {1}", IDQuestionarioPosVenda, Tipo);

            return Select<ItemQuestionarioPosVendaAplicado>(sql);
        }

        /// <summary>
        /// Looks up an answer by its stored VALOR, passed as a bound parameter. FirstOrDefault
        /// returns null when nothing matches, and only the first row when several answers share the
        /// value.
        /// </summary>
        public ItemQuestionarioPosVendaAplicado GetItemQuestionarioPosVendaAplicadoBanco(string Valor)
        {
            String sql = @" SELECT IDITEMQUESTIONARIOPOSVENDAAPLICADO, 
                                    IDQUESTIONARIOPOSVENDAAPLICADO, 
                                    IDITEMQUESTIONARIOPOSVENDA, 
                                    OBSERVACAO, 
                                    VALOR 
                               FROM ITEMQUESTIONARIOPOSVENDAAPLICADO 
                               WHERE VALOR = ?";
            
            return Select<ItemQuestionarioPosVendaAplicado>(sql, Valor).FirstOrDefault();
        }

        /// <summary>
        /// Option rows in OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO that reference the answer are
        /// deleted before the answer row. This leaves none of them pointing at a removed answer.
        /// The method returns true whatever Delete does.
        /// </summary>
        public bool Excluir(long ID)
        {
            
            Delete("OPCAOITEMQUESTIONARIOPOSVENDAAPLICADO", "IDITEMQUESTIONARIOPOSVENDAAPLICADO", ID);
            Delete("ITEMQUESTIONARIOPOSVENDAAPLICADO", "IDITEMQUESTIONARIOPOSVENDAAPLICADO", ID);
            return true;
        }

    }
}
