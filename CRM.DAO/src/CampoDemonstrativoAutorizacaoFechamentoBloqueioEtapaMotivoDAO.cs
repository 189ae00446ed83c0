/*
 * Reads, saves and deletes CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo rows on top
 * of AbstractDAO's generic helpers. Single-record lookup, save and delete go straight to the
 * inherited GetGeneric, SaveChangesAsync and Remove. The list queries open an ISQLQuery on the
 * DAO's TransactionDB and map the rows to entities with Open or OpenAsync. Rows can be listed by
 * their own key or by the parent etapa key. The sync and async own-key lists share one
 * SQL-building helper, so both run the same statement.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivoDAO : AbstractDAO<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo>
    {
        /// <summary>
        /// Both optional arguments go to AbstractDAO, so every query here runs on the TransactionDB
        /// the base class holds.
        /// </summary>
        public CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) { }

        public CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo Get(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo) { return GetGeneric(IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo); }

        public async Task<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo> GetAsync(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo) { return await GetGenericAsync(IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo); }

        /// <summary>
        /// Returns all motive rows whose parent etapa key matches the given ID, each mapped to an
        /// entity by OpenAsync.
        /// </summary>
        public async Task<List<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo>> GetListByIDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaAsync(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa)
        {
            // The using block disposes the query after the rows are read; because the await is
            // inside it, disposal waits until OpenAsync finishes.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The column list comes from GetStringPersistableAttributes, so it follows the
                // entity's persistable properties; the key is bound as a named parameter on the
                // next line instead of being written into the SQL text.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO
                               WHERE IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPA"] = IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapa;

                return await oSQL.OpenAsync<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Persists the entity through the base SaveChangesAsync, which decides how the row is
        /// written.
        /// </summary>
        public async Task SalvarAsync(CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo) { await SaveChangesAsync(CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo); }


        /// <summary>
        /// Despite the list return type, this filters on the motive's own ID, not on the parent
        /// etapa.
        /// </summary>
        public List<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo> GetListCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo(IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo, oSQL);

                return oSQL.Open<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo>();
            }
        }

        public async Task<List<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo>> GetListCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivoAsync(long IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaSQLGetListCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo(IDCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo, oSQL);

                return await oSQL.OpenAsync<CampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Fills the caller's query with the own-key SELECT and binds its parameter; the caller
        /// owns oSQL, runs it and disposes it.
        /// </summary>
        private void PreparaSQLGetListCampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo(long IDACampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo, ISQLQuery oSQL)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO
                           WHERE IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO = @IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO";
            oSQL.ParamByName["IDCAMPODEMONSTRATIVOAUTORIZACAOFECHAMENTOBLOQUEIOETAPAMOTIVO"] = IDACampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo;
        }

        /// <summary>
        /// Deletes by ID through the inherited Remove, and checks nothing here first.
        /// </summary>
        public void Excluir(long IDACampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo) { Remove(IDACampoDemonstrativoAutorizacaoFechamentoBloqueioEtapaMotivo); }


    }
}
