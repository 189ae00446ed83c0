/*
 * Reads, saves and deletes CampoDemonstrativoBloqueioEtapaMotivo records. Single-record reads,
 * saves and deletes go to the generic members of AbstractDAO. List reads build parameterized SQL
 * against CAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO on an ISQLQuery created for this DAO's
 * TransactionDB. The column list comes from GetStringPersistableAttributes, so the selected
 * columns follow the entity's persistable attributes. The sync and async list-by-own-ID readers
 * share one SQL builder, so editing it changes both.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampoDemonstrativoBloqueioEtapaMotivoDAO : AbstractDAO<CampoDemonstrativoBloqueioEtapaMotivo>
    {
        public CampoDemonstrativoBloqueioEtapaMotivoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        public CampoDemonstrativoBloqueioEtapaMotivo Get(long IDCampoDemonstrativoBloqueioEtapaMotivo)
        {
            return base.GetGeneric(IDCampoDemonstrativoBloqueioEtapaMotivo);
        }

        public async Task<CampoDemonstrativoBloqueioEtapaMotivo> GetAsync(long IDCampoDemonstrativoBloqueioEtapaMotivo)
        {
            return await GetGenericAsync(IDCampoDemonstrativoBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Filters on the parent etapa key, so this returns every motivo row linked to that etapa.
        /// The ID is bound as a named parameter rather than concatenated into the SQL text.
        /// </summary>
        public async Task<List<CampoDemonstrativoBloqueioEtapaMotivo>> GetListByIDCampoDemonstrativoBloqueioEtapaAsync(long IDCampoDemonstrativoBloqueioEtapa)
        {
            // The await sits inside the using block, so the query is disposed only after OpenAsync
            // has finished reading.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                                FROM CAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO
                               WHERE IDCAMPODEMONSTRATIVOBLOQUEIOETAPA = @IDCAMPODEMONSTRATIVOBLOQUEIOETAPA";
                oSQL.ParamByName["IDCAMPODEMONSTRATIVOBLOQUEIOETAPA"] = IDCampoDemonstrativoBloqueioEtapa;

                return await oSQL.OpenAsync<CampoDemonstrativoBloqueioEtapaMotivo>();
            }
        }

        public async Task SalvarAsync(CampoDemonstrativoBloqueioEtapaMotivo CampoDemonstrativoBloqueioEtapaMotivo)
        {
            await SaveChangesAsync(CampoDemonstrativoBloqueioEtapaMotivo);
        }

        /// <summary>
        /// Unlike GetListByIDCampoDemonstrativoBloqueioEtapaAsync, this filters on the motivo's own
        /// ID column and not on the parent etapa.
        /// </summary>
        public List<CampoDemonstrativoBloqueioEtapaMotivo> GetListCampoDemonstrativoBloqueioEtapaMotivo(long IDCampoDemonstrativoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListCampoDemonstrativoBloqueioEtapaMotivo(IDCampoDemonstrativoBloqueioEtapaMotivo, oSQL);

                return oSQL.Open<CampoDemonstrativoBloqueioEtapaMotivo>();
            }
        }

        public async Task<List<CampoDemonstrativoBloqueioEtapaMotivo>> GetListCampoDemonstrativoBloqueioEtapaMotivoAsync(long IDCampoDemonstrativoBloqueioEtapaMotivo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListCampoDemonstrativoBloqueioEtapaMotivo(IDCampoDemonstrativoBloqueioEtapaMotivo, oSQL);

                return await oSQL.OpenAsync<CampoDemonstrativoBloqueioEtapaMotivo>();
            }
        }

        /// <summary>
        /// Only fills the SQL text and parameter on the caller's query. The caller still opens and
        /// disposes it, which lets both the sync and async readers reuse the same statement.
        /// </summary>
        private void PreparaSQLGetListCampoDemonstrativoBloqueioEtapaMotivo(long IDCampoDemonstrativoBloqueioEtapaMotivo, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes() + @"
                            FROM CAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO
                           WHERE IDCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO = @IDCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO";
            oSQL.ParamByName["IDCAMPODEMONSTRATIVOBLOQUEIOETAPAMOTIVO"] = IDCampoDemonstrativoBloqueioEtapaMotivo;
        }

        /// <summary>
        /// Deletion by ID is left entirely to base.Remove.
        /// </summary>
        public void Excluir(long IDCampoDemonstrativoBloqueioEtapaMotivo)
        {
            base.Remove(IDCampoDemonstrativoBloqueioEtapaMotivo);
        }
    }
}
