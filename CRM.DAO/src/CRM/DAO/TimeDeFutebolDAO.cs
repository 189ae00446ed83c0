/*
 * Reads TimeDeFutebol rows, either all of them or only those with ATIVO = 1, in sync and async
 * pairs. It also checks whether any PESSOAFISICA row points at a given team. Each query uses a
 * fresh ISQLQuery bound to the instance's TransactionDB, disposed when the method returns.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO
{
    public class TimeDeFutebolDAO : AbstractDAO<TimeDeFutebol>
    {
        public TimeDeFutebolDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtém todas as entidades.
        /// </summary>
        /// <returns>Lista de entidades</returns>
        public List<TimeDeFutebol> GetList()
        {
            // No WHERE and no ORDER BY, so every row comes back, inactive ones included, in
            // database order.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM TIMEDEFUTEBOL";

                return oSQL.Open<TimeDeFutebol>();
            }
        }

        public async Task<List<TimeDeFutebol>> GetListAsync()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM TIMEDEFUTEBOL";

                // Async twin of GetList with the same SQL.
                return await oSQL.OpenAsync<TimeDeFutebol>(false);
            }
        }
        /// <summary>
        /// Obtém as entidades ativas.
        /// </summary>
        /// <returns>Lista de entidades</returns>
        public List<TimeDeFutebol> GetListAtivos()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(base.TransactionDB))
            {
                // Only rows whose ATIVO is exactly 1 pass. Any other value, including null,
                // excludes the row.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM TIMEDEFUTEBOL WHERE ATIVO = 1";

                return oSQL.Open<TimeDeFutebol>();
            }
        }

        public async Task<List<TimeDeFutebol>> GetListAtivosAsync()
        {
            // TransactionDB without the base. prefix refers to the same inherited member used by
            // the other methods.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM TIMEDEFUTEBOL WHERE ATIVO = 1";

                return await oSQL.OpenAsync<TimeDeFutebol>(false);
            }
        }


        /// <summary>
        /// Returns true when at least one PESSOAFISICA row has IDTIMEDEFUTEBOL equal to the given
        /// ID.
        /// </summary>
        public bool VerificaTimeVinculadoAoParceiro(long IDTimeDeFutebol)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT IDPESSOAFISICA
                                FROM PESSOAFISICA
                                WHERE IDTIMEDEFUTEBOL = @IDTIMEDEFUTEBOL";

                oSQL.ParamByName["IDTIMEDEFUTEBOL"] = IDTimeDeFutebol;

                // Loads every matching row as a PessoaFisica and then counts the list, so the work
                // grows with the number of linked persons, not just the first match.
                return oSQL.Open<PessoaFisica>().Count > 0;
            }
        }
    }
}
