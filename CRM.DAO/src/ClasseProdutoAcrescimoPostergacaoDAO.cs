/*
 * Reads and writes rows of CLASSEPRODUTOACRESCIMOPOSTERGACAO. Each row belongs to a
 * CLASSEDEPRODUTO row and has an optional validity window between DATAINICIOVIGENCIA and
 * DATAFIMVIGENCIA. Saving and removing go to the AbstractDAO base. The read methods build SQL from
 * the base's persistable column list and map the result rows onto the entity. Each query uses a
 * new SQL object bound to the DAO's TransactionDB, and the using block disposes it.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Globalization;

namespace CRM.DAO.dao
{
    public class ClasseProdutoAcrescimoPostergacaoDAO : AbstractDAO<ClasseProdutoAcrescimoPostergacao>
    {

        public ClasseProdutoAcrescimoPostergacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Returns every row joined to its product class, plus two computed columns: VIGENTE and
        /// the class description as CLASSEPRODUTO. VIGENTE is true when today falls inside the
        /// window, and a missing bound is replaced by today. For example, null start and end give
        /// today BETWEEN today AND today, which is true; a start date tomorrow gives false. The
        /// inner join leaves out rows whose class id has no match.
        /// </summary>
        public List<ClasseProdutoAcrescimoPostergacao> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}, 
                                     CURRENT_DATE BETWEEN COALESCE(DATE(CLASSEPRODUTOACRESCIMOPOSTERGACAO.DATAINICIOVIGENCIA), CURRENT_DATE) AND COALESCE(DATE(CLASSEPRODUTOACRESCIMOPOSTERGACAO.DATAFIMVIGENCIA), CURRENT_DATE) VIGENTE,
                                     CP.DESCRICAO AS CLASSEPRODUTO FROM CLASSEPRODUTOACRESCIMOPOSTERGACAO 
                                                                                    INNER JOIN CLASSEDEPRODUTO CP ON CLASSEPRODUTOACRESCIMOPOSTERGACAO.IDCLASSEPRODUTO = CP.IDCLASSEDEPRODUTO";

                return oSQL.Open<ClasseProdutoAcrescimoPostergacao>();
            }

        }

        public void Salvar(ClasseProdutoAcrescimoPostergacao ClasseProdutoAcrescimoPostergacao) => SaveChanges(ClasseProdutoAcrescimoPostergacao);


        /// <summary>
        /// Uses the same projection as GetList, narrowed to one id that is written straight into
        /// the SQL as a number. Returns null when no row matches. Here the window bounds are
        /// compared without DATE().
        /// </summary>
        public ClasseProdutoAcrescimoPostergacao Get(long IDClasseProdutoAcrescimoPostergacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}, 
                                     CURRENT_DATE BETWEEN COALESCE(CLASSEPRODUTOACRESCIMOPOSTERGACAO.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(CLASSEPRODUTOACRESCIMOPOSTERGACAO.DATAFIMVIGENCIA, CURRENT_DATE) VIGENTE,
                                     CP.DESCRICAO AS CLASSEPRODUTO
                                                FROM CLASSEPRODUTOACRESCIMOPOSTERGACAO 
                                                                        INNER JOIN CLASSEDEPRODUTO CP ON CLASSEPRODUTOACRESCIMOPOSTERGACAO.IDCLASSEPRODUTO = CP.IDCLASSEDEPRODUTO 
                                                        WHERE CLASSEPRODUTOACRESCIMOPOSTERGACAO.IDCLASSEPRODUTOACRESCIMOPOSTERGACAO = {IDClasseProdutoAcrescimoPostergacao}";

                return oSQL.OpenFirstOrDefault<ClasseProdutoAcrescimoPostergacao>();
            }
        }

        /// <summary>
        /// Returns true when another row for the same product class, other than this one by id, is
        /// in force today. Bounds are truncated with DATE() and null bounds count as open. For a
        /// new entity the id comparison leaves every row of the class as a candidate, whatever its
        /// id value.
        /// </summary>
        public bool VerificaSeExisteVigente(ClasseProdutoAcrescimoPostergacao ClasseProdutoAcrescimoPostergacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                                FROM CLASSEPRODUTOACRESCIMOPOSTERGACAO 
                                                        WHERE CLASSEPRODUTOACRESCIMOPOSTERGACAO.IDCLASSEPRODUTO = {ClasseProdutoAcrescimoPostergacao.IDClasseProduto}  AND IDCLASSEPRODUTOACRESCIMOPOSTERGACAO != {ClasseProdutoAcrescimoPostergacao.IDClasseProdutoAcrescimoPostergacao}
                                                         AND  (CURRENT_DATE BETWEEN COALESCE(DATE(CLASSEPRODUTOACRESCIMOPOSTERGACAO.DATAINICIOVIGENCIA), CURRENT_DATE) AND COALESCE(DATE(CLASSEPRODUTOACRESCIMOPOSTERGACAO.DATAFIMVIGENCIA), CURRENT_DATE))
                                      ";
                oSQL.ParamByName["DATAFIMVIGENCIA"] = ClasseProdutoAcrescimoPostergacao.DataFimVigencia != null ? ClasseProdutoAcrescimoPostergacao.DataFimVigencia.Value.Date : ClasseProdutoAcrescimoPostergacao.DataFimVigencia;
                return oSQL.Open<ClasseProdutoAcrescimoPostergacao>().Count > 0;
            }
        }

        /// <summary>
        /// Returns true when any row in the table has a start date after today. "Today" comes from
        /// the application clock Contexto.Instance.DataHoraAtual, not the database, and is
        /// formatted yyyy-MM-dd with the invariant culture. That format keeps the string comparison
        /// independent of the server locale.
        /// </summary>
        public bool VerificaSeExisteVigenciaFutura(ClasseProdutoAcrescimoPostergacao ClasseProdutoAcrescimoPostergacao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                                FROM CLASSEPRODUTOACRESCIMOPOSTERGACAO 
                                                        WHERE DATE(CLASSEPRODUTOACRESCIMOPOSTERGACAO.DATAINICIOVIGENCIA) > '{Contexto.Instance.DataHoraAtual.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}'";
                oSQL.ParamByName["DATAFIMVIGENCIA"] = ClasseProdutoAcrescimoPostergacao.DataFimVigencia != null ? ClasseProdutoAcrescimoPostergacao.DataFimVigencia.Value.Date : ClasseProdutoAcrescimoPostergacao.DataFimVigencia;
                return oSQL.Open<ClasseProdutoAcrescimoPostergacao>().Count > 0;
            }
        }

        /// <summary>
        /// Deletes by primary key through the base class.
        /// </summary>
        public void Remover(long IDClasseProdutoAcrescimoPostergacao) => Remove(IDClasseProdutoAcrescimoPostergacao);
    }
}
