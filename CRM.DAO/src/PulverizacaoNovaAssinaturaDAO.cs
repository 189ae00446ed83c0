/*
 * Reads signature rows from PULVERIZACAONOVAASSINATURA for one IDPULVERIZACAONOVA, with a
 * synchronous and an asynchronous full-column read plus a two-column read. Each method opens a
 * query object with this DAO's TransactionDB inside a using block and maps the rows to
 * PulverizacaoNovaAssinatura.
 */
using System;
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PulverizacaoNovaAssinaturaDAO : AbstractDAO<PulverizacaoNovaAssinatura>
    {
        public PulverizacaoNovaAssinaturaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// The id is interpolated into the SQL text instead of bound as a parameter; as a long it
        /// renders as plain digits, so 42 gives "WHERE IDPULVERIZACAONOVA = 42".
        /// </summary>
        public async Task<List<PulverizacaoNovaAssinatura>> GetListPorPulverizacaoAsync(long IDPulverizacaoNova)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                            FROM PULVERIZACAONOVAASSINATURA
                            WHERE IDPULVERIZACAONOVA = {IDPulverizacaoNova}";
                return await oSQL.OpenAsync<PulverizacaoNovaAssinatura>();
            }
        }

        /// <summary>
        /// Synchronous twin of GetListPorPulverizacaoAsync, with identical SQL text.
        /// </summary>
        public List<PulverizacaoNovaAssinatura> GetListPorPulverizacao(long IDPulverizacaoNova)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes(null)}
                            FROM PULVERIZACAONOVAASSINATURA
                            WHERE IDPULVERIZACAONOVA = {IDPulverizacaoNova}";
                return oSQL.Open<PulverizacaoNovaAssinatura>();
            }
        }

        /// <summary>
        /// Selects only ASSINATURA and TIPOASSINATURA and binds the id as a named parameter. Other
        /// fields of the returned objects are not loaded by this query.
        /// </summary>
        public List<PulverizacaoNovaAssinatura> GetAssinaturasPorPulverizacaoSOLMERA(long IDPulverizacaoNova)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT
                                P2.ASSINATURA, 
                                P2.TIPOASSINATURA
                            FROM PULVERIZACAONOVAASSINATURA P2
                            WHERE
	                            IDPULVERIZACAONOVA = @IDPULVERIZACAONOVA";
                oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;
                return oSQL.Open<PulverizacaoNovaAssinatura>();
            }
        }
    }
}
