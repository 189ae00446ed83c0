/*
 * Data access for CLASSESDESERVICOS rows. Reads come in three forms: a lookup by optional id, a
 * batch read by a list of ids, and an active-only search by description. Save and remove go to the
 * AbstractDAO base. The sync and async lookups share PreparaSQLGet, so both build the same SQL for
 * a given id.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ClassesDeServicosDAO : AbstractDAO<ClassesDeServicos>
    {
        public ClassesDeServicosDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// Builds the base query. WHERE 1 = 1 lets optional filters always be added with AND. With
        /// a null id the query returns the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDClassesDeServicos = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CLASSESDESERVICOS
                           WHERE 1 = 1 ";

            if (IDClassesDeServicos != null)
            {
                oSQL.SQL += " AND IDCLASSESDESERVICOS = @IDCLASSESDESERVICOS";
                oSQL.ParamByName["IDCLASSESDESERVICOS"] = IDClassesDeServicos;
            }
        }

        /// <summary>
        /// Calling Get(5) with a long argument resolves to the Get(long) overload below, not to
        /// this one. This overload is reached with a long? or with no argument. With no argument it
        /// returns the first row of an unfiltered, unordered query, or null for an empty table.
        /// </summary>
        public ClassesDeServicos Get(long? IDClassesDeServicos = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDClassesDeServicos);
                return oSQL.OpenFirstOrDefault<ClassesDeServicos>();
            }
        }
        /// <summary>
        /// The ids are joined into the IN list as literal numbers, for example [3, 8] becomes
        /// IN(3,8).
        /// </summary>
        public List<ClassesDeServicos> GetListByListIDClasseDeServico(List<long> ListIDClassesDeServicos = null)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CLASSESDESERVICOS
                                WHERE IDCLASSESDESERVICOS IN({string.Join(",", ListIDClassesDeServicos)})";

                return oSQL.Open<ClassesDeServicos>();
            }
        }

        public ClassesDeServicos Get(long IDClassesDeServicos) => GetGeneric(IDClassesDeServicos);

        public async Task<ClassesDeServicos> GetAsync(long IDClassesDeServicos)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDClassesDeServicos);
                return await oSQL.OpenFirstOrDefaultAsync<ClassesDeServicos>(false);
            }
        }
        public async Task Salvar(ClassesDeServicos ClassesDeServicos) => await SaveChangesAsync(ClassesDeServicos);

        public void Remover(long IDClassesDeServicos) => Remove(IDClassesDeServicos);

        /// <summary>
        /// Returns id and description only, so other properties keep their defaults. A row with a
        /// null ATIVO counts as active through COALESCE. The search is a case-insensitive substring
        /// match: q = "man" becomes the parameter %MAN%, which is compared against
        /// UPPER(DESCRICAO). q must not be null because ToUpper is called on it. Results are sorted
        /// by description.
        /// </summary>
        public List<ClassesDeServicos> GetListAtivos(string q)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@" SELECT IDCLASSESDESERVICOS,
                                DESCRICAO
                                FROM CLASSESDESERVICOS 
                                WHERE COALESCE(CLASSESDESERVICOS.ATIVO, 1) = 1
                                AND  (UPPER(DESCRICAO) LIKE @Q)
                                ORDER BY DESCRICAO ";
                oSQL.ParamByName["Q"] = $"%{q.ToUpper()}%";

                return oSQL.Open<ClassesDeServicos>();
            }
        }
    }
}
