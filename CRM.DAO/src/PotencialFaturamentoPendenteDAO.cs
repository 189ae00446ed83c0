/*
 * Reads POTENCIALFATURAMENTOPENDENTE rows through query objects taken from
 * Contexto.Util.SQLQueryNewInstance on the DAO's TransactionDB, each disposed when its method
 * returns. Get and GetAsync fetch one row by its ID, and GetPendente and GetPendenteAsync add up
 * PENDENTE for a partner and safra. Each sync method has an async twin with the same SQL and
 * parameters, so a change to one query must be made to its twin.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for POTENCIALFATURAMENTOPENDENTE.
    /// </summary>
    public class PotencialFaturamentoPendenteDAO : AbstractDAO<PotencialFaturamentoPendente>
    {
        public PotencialFaturamentoPendenteDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns the row with this ID, or the default when none exists.
        /// </summary>
        public PotencialFaturamentoPendente Get(long IDPotencialFaturamentoPendente)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list comes from GetStringPersistableAttributes so the selected
                // columns match the properties mapped onto PotencialFaturamentoPendente.
                oSQL.SQL = @"SELECT
	                          " + GetStringPersistableAttributes() + @"
                             FROM POTENCIALFATURAMENTOPENDENTE 
                             WHERE IDPOTENCIALFATURAMENTOPENDENTE = @IDPOTENCIALFATURAMENTOPENDENTE";

                // The ID is bound as a named parameter, and its name must match the
                // @IDPOTENCIALFATURAMENTOPENDENTE placeholder in the SQL.
                oSQL.ParamByName["IDPOTENCIALFATURAMENTOPENDENTE"] = IDPotencialFaturamentoPendente;

                return oSQL.OpenFirstOrDefault<PotencialFaturamentoPendente>();
            }
        }
        /// <summary>
        /// Runs the same SQL and parameter as Get, so both return the same row for the same ID.
        /// </summary>
        public async Task<PotencialFaturamentoPendente> GetAsync(long IDPotencialFaturamentoPendente)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
	                          " + GetStringPersistableAttributes() + @"
                             FROM POTENCIALFATURAMENTOPENDENTE 
                             WHERE IDPOTENCIALFATURAMENTOPENDENTE = @IDPOTENCIALFATURAMENTOPENDENTE";

                oSQL.ParamByName["IDPOTENCIALFATURAMENTOPENDENTE"] = IDPotencialFaturamentoPendente;

                return await oSQL.OpenFirstOrDefaultAsync<PotencialFaturamentoPendente>(false);
            }

        }

        /// <summary>
        /// Sums PENDENTE over every row for the partner and safra. The filter uses only IDPARCEIRO
        /// and IDSAFRA. In SQL, SUM over no matching rows yields NULL, not zero.
        /// </summary>
        public decimal GetPendente(long IDUsuario, long IDParceiro, long IDSafra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // An aggregate with no GROUP BY always yields exactly one row. For example, two
                // matching rows with PENDENTE 100 and 50 give a total of 150.
                oSQL.SQL = @"SELECT
	                          SUM(PENDENTE)
                             FROM POTENCIALFATURAMENTOPENDENTE 
                             WHERE 
                                 IDPARCEIRO = @IDPARCEIRO
                                AND IDSAFRA = @IDSAFRA ";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                // Reads that single aggregate column directly as a decimal instead of mapping it
                // onto an entity.
                return oSQL.OpenFirstOrDefault<decimal>();
            }
        }
        /// <summary>
        /// Async twin of GetPendente. The filter must stay identical so both return the same total.
        /// </summary>
        public async Task<decimal> GetPendenteAsync(long IDUsuario, long IDParceiro, long IDSafra)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT
	                          SUM(PENDENTE)
                             FROM POTENCIALFATURAMENTOPENDENTE 
                             WHERE 
                                 IDPARCEIRO = @IDPARCEIRO
                                AND IDSAFRA = @IDSAFRA";

                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                oSQL.ParamByName["IDSAFRA"] = IDSafra;

                // Reads the total in the same way as GetPendente, but awaits the query instead of
                // blocking.
                return await oSQL.OpenFirstOrDefaultAsync<decimal>(false);
            }
        }
    }
}
