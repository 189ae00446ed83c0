/*
 * Reads and saves SafraLancamentoPotencialCliente rows: by their own ID, listed by
 * IDCLIENTELANCAMENTOPOTENCIALCLIENTE, and through an existence check on IDSAFRA. Each query runs
 * on a fresh ISQLQuery bound to the instance's TransactionDB and disposed by its using block.
 * Reads come in sync and async pairs with identical SQL. Saving goes through the base class's
 * SaveChanges methods.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO
{
    /// <summary>
    /// Builds on AbstractDAO&lt;SafraLancamentoPotencialCliente&gt;, which provides the
    /// persistable-column list, saving and the transaction.
    /// </summary>
    public class SafraLancamentoPotencialClienteDAO : AbstractDAO<SafraLancamentoPotencialCliente>
    {
        public SafraLancamentoPotencialClienteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Obtém a entidade com base no ID.
        /// </summary>
        /// <param name="IDSafraLancamentoPotencialCliente"></param>
        /// <returns>Entidade</returns>
        public SafraLancamentoPotencialCliente Get(long IDSafraLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The columns come from the entity's persistable attributes, and the ID is bound
                // as a named parameter.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM SAFRALANCAMENTOPOTENCIALCLIENTE
                                WHERE IDSAFRALANCAMENTOPOTENCIALCLIENTE = @IDSAFRALANCAMENTOPOTENCIALCLIENTE";

                oSQL.ParamByName["IDSAFRALANCAMENTOPOTENCIALCLIENTE"] = IDSafraLancamentoPotencialCliente;

                // Yields the first row, or the default (null) when the ID does not exist.
                return oSQL.OpenFirstOrDefault<SafraLancamentoPotencialCliente>();
            }
        }

        public async Task<SafraLancamentoPotencialCliente> GetAsync(long IDSafraLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM SAFRALANCAMENTOPOTENCIALCLIENTE
                                WHERE IDSAFRALANCAMENTOPOTENCIALCLIENTE = @IDSAFRALANCAMENTOPOTENCIALCLIENTE";

                oSQL.ParamByName["IDSAFRALANCAMENTOPOTENCIALCLIENTE"] = IDSafraLancamentoPotencialCliente;

                // Async twin of Get; the false flag is passed as in every other async read here.
                return await oSQL.OpenFirstOrDefaultAsync<SafraLancamentoPotencialCliente>(false);
            }
        }

        /// <summary>
        /// Obtém a entidade com base no ID do CP.
        /// </summary>
        /// <param name="IDClienteLancamentoPotencialCliente"></param>
        /// <returns>Entidade</returns>
        public List<SafraLancamentoPotencialCliente> GetList(long IDClienteLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Selects every row under one parent IDCLIENTELANCAMENTOPOTENCIALCLIENTE. With no
                // ORDER BY, the row order is whatever the database returns.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM SAFRALANCAMENTOPOTENCIALCLIENTE
                                WHERE IDCLIENTELANCAMENTOPOTENCIALCLIENTE = @IDCLIENTELANCAMENTOPOTENCIALCLIENTE;";

                oSQL.ParamByName["IDCLIENTELANCAMENTOPOTENCIALCLIENTE"] = IDClienteLancamentoPotencialCliente;

                return oSQL.Open<SafraLancamentoPotencialCliente>();
            }
        }

        /// <summary>
        /// Async twin of GetList; the filter must be kept identical in both.
        /// </summary>
        public async Task<List<SafraLancamentoPotencialCliente>> GetListAsync(long IDClienteLancamentoPotencialCliente)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes()}
                                FROM SAFRALANCAMENTOPOTENCIALCLIENTE
                                WHERE IDCLIENTELANCAMENTOPOTENCIALCLIENTE = @IDCLIENTELANCAMENTOPOTENCIALCLIENTE;";

                oSQL.ParamByName["IDCLIENTELANCAMENTOPOTENCIALCLIENTE"] = IDClienteLancamentoPotencialCliente;

                return await oSQL.OpenAsync<SafraLancamentoPotencialCliente>(false);
            }
        }


        /// <summary>
        /// Salva a entidade.
        /// </summary>
        /// <param name="SafraLancamentoPotencialCliente"></param>
        public void Salvar(SafraLancamentoPotencialCliente SafraLancamentoPotencialCliente)
        {
            // Delegates wholly to the base SaveChanges.
            base.SaveChanges(SafraLancamentoPotencialCliente);
        }

        public async Task SalvarAsync(SafraLancamentoPotencialCliente SafraLancamentoPotencialCliente)
        {
            await base.SaveChangesAsync(SafraLancamentoPotencialCliente);
        }

        /// <summary>
        /// Answers whether any row references the given IDSAFRA, without loading entities.
        /// </summary>
        public bool GetExistComIDSafra(long IDSafra)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // SELECT 1 with LIMIT 1 stops at the first match, so the result is at most one row
                // no matter how many rows share the IDSAFRA.
                oSQL.SQL = $@"SELECT 1
                                FROM SAFRALANCAMENTOPOTENCIALCLIENTE
                                WHERE IDSAFRA = @IDSAFRA
                                LIMIT 1;";

                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                // A found row yields the selected 1 read as bool. With no matching row, the
                // OrDefault read falls back to bool's default, false.
                return oSQL.OpenFirstOrDefault<bool>();
            }
        }
    }
}
