/*
 * Reads, saves and deletes AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo rows on top of
 * AbstractDAO. Get, GetAsync, SalvarAsync and Excluir pass the ID or entity straight to the base
 * class. The list reads each create their own ISQLQuery, set its SQL and named parameter, and
 * return the mapped rows. The sync and async reads by the record's own ID share one preparation
 * helper, so both run the same statement, while the read by parent step ID writes its own SQL.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoCampoDemonstrativoBloqueioEtapaMotivoDAO : AbstractDAO<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo>
    {
        public AvaliacaoCampoDemonstrativoBloqueioEtapaMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        public AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo Get(long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo)
        {
            return GetGeneric(IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo);
        }

        public async Task<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo> GetAsync(long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo)
        {
            return await GetGenericAsync(IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo);
        }        

        /// <summary>
        /// Returns every row whose IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA equals the argument,
        /// which gives all motive rows of one parent step rather than one row by its own key.
        /// </summary>
        public async Task<List<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo>> GetListByIDAvaliacaoCampoDemonstrativoBloqueioEtapaAsync(long IDAvalicaoCampoDemonstrativoBloqueioEtapa)
        {
            // The query is created per call and disposed by the using block, so no query state is
            // kept on the DAO between calls.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                                FROM AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO
                               WHERE IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA = @IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA";

                // The key must match the @IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA name in the
                // SQL text, or the value is not bound to the WHERE clause.
                oSQL.ParamByName["IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPA"] = IDAvalicaoCampoDemonstrativoBloqueioEtapa;

                // Awaiting inside the using keeps the query undisposed until OpenAsync has
                // finished; returning the task without awaiting would let the using block dispose
                // the query while it may still be running.
                return await oSQL.OpenAsync<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo>(false);
            }
        }

        public async Task SalvarAsync(AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo)
        {
            await SaveChangesAsync(AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo);
        }
         
        /// <summary>
        /// Filters on the record's own ID column, not the parent, and returns the matches as a
        /// list, where Get returns a single object for the same ID.
        /// </summary>
        public List<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo> GetListAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo(long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo(IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo, oSQL);
                return oSQL.Open<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo>();
            }
        }

        public async Task<List<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo>> GetListAvaliacaoCampoDemonstrativoBloqueioEtapaMotivoAsync(long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                PreparaSQLGetListAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo(IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo, oSQL);
                return await oSQL.OpenAsync<AvaliacaoCampoDemonstrativoBloqueioEtapaMotivo>(false);
            }
        }

        /// <summary>
        /// Only writes the SQL and binds the parameter on the caller's query; it runs nothing, so
        /// the caller owns the query's lifetime and chooses Open or OpenAsync.
        /// </summary>
        private void PreparaSQLGetListAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo(long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo, ISQLQuery oSQL)
        {
            // Null is passed to GetStringPersistableAttributes because this statement gives the
            // table no alias, unlike the CAI alias used by the item DAOs.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM AVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO
                           WHERE IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO = @IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO";

            oSQL.ParamByName["IDAVALIACAOCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO"] = IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo;
        }
        public void Excluir(long IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo)
        {
            Remove(IDAvaliacaoCampoDemonstrativoBloqueioEtapaMotivo);
        }
    }
}
