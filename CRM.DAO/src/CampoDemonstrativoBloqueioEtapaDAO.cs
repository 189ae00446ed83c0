/*
 * Reads and writes rows of the CAMPODEMONSTRATIVOBLOQUEIOETAPA table, each tied to a
 * CAMPODEMONSTRATIVO row through IDCAMPODEMONSTRATIVO. Single-record reads, existence checks,
 * saves and deletes go through the generic AbstractDAO helpers. List and approver queries build
 * their SQL by hand on an ISQLQuery from Contexto.Util. Each ISQLQuery is created on the
 * TransactionDB given to the constructor and disposed by its using block. Saving stamps the
 * current user and time from Contexto.Instance only when the record does not exist yet.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class CampoDemonstrativoBloqueioEtapaDAO : AbstractDAO<CampoDemonstrativoBloqueioEtapa>
    {
        /// <summary>
        /// Both arguments are optional and go straight to AbstractDAO; every hand-built query in
        /// this class is created with the TransactionDB passed here.
        /// </summary>
        public CampoDemonstrativoBloqueioEtapaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public async Task<CampoDemonstrativoBloqueioEtapa> GetAsync(long IDCampoDemonstrativoBloqueioEtapa)
        {
            return await GetGenericAsync(IDCampoDemonstrativoBloqueioEtapa);
        }
        public async Task<bool> GetExists(long IDCampoDemonstrativoBloqueioEtapa)
        {
            // Builds a throwaway entity with only the ID set, so the generic existence check can
            // be called from a bare ID.
            return await GetGenericExistsAsync(new CampoDemonstrativoBloqueioEtapa { IDCampoDemonstrativoBloqueioEtapa = IDCampoDemonstrativoBloqueioEtapa });
        }

        public CampoDemonstrativoBloqueioEtapa Get(long IDCampoDemonstrativoBloqueioEtapa)
        {
            return GetGeneric(IDCampoDemonstrativoBloqueioEtapa);
        }

        /// <summary>
        /// Returns the rows with the given situation whose IDCAMPODEMONSTRATIVO is in the list. The
        /// IDs are written into the SQL text joined by commas, so {4, 9} gives IN (4, 9). Only the
        /// situation goes through a parameter, as the int value of its enum.
        /// </summary>
        public List<CampoDemonstrativoBloqueioEtapa> GetListPendentesByCampoDemonstrativo(CampoDemonstrativoBloqueioEtapaSituacao SituacaoCampoDemonstrativo, long[] IDsCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("BLO")}
                                FROM CAMPODEMONSTRATIVOBLOQUEIOETAPA BLO
                                WHERE BLO.SITUACAO = @SITUACAO
                                 AND BLO.IDCAMPODEMONSTRATIVO IN ({string.Join(", ", IDsCampoDemonstrativo)})";

                oSQL.ParamByName["SITUACAO"] = (int)SituacaoCampoDemonstrativo;

                return oSQL.Open<CampoDemonstrativoBloqueioEtapa>();
            }
        }

        /// <summary>
        /// Returns every row for one CAMPODEMONSTRATIVO, whatever its situation.
        /// </summary>
        public async Task<List<CampoDemonstrativoBloqueioEtapa>> GetListByCampoDemonstrativoAsync(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("BLO")}
                                FROM CAMPODEMONSTRATIVOBLOQUEIOETAPA BLO
                               WHERE BLO.IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO";

                oSQL.ParamByName["IDCampoDemonstrativo"] = IDCampoDemonstrativo;

                return await oSQL.OpenAsync<CampoDemonstrativoBloqueioEtapa>();
            }
        }

        /// <summary>
        /// The user and timestamp are set only before the first insert, so later saves of an
        /// existing row keep who created it and when.
        /// </summary>
        public async Task SalvarAsync(CampoDemonstrativoBloqueioEtapa CampoDemonstrativoBloqueioEtapa)
        {
            if (!GetGenericExists(CampoDemonstrativoBloqueioEtapa))
            {
                CampoDemonstrativoBloqueioEtapa.DataHora = Contexto.Instance.DataHoraAtual;
                CampoDemonstrativoBloqueioEtapa.IDUsuario = Contexto.Instance.IDUsuario;
            }

            await SaveChangesAsync(CampoDemonstrativoBloqueioEtapa);
        }

        public void Excluir(long IDCampoDemonstrativoBloqueioEtapa)
        {
            Remove(IDCampoDemonstrativoBloqueioEtapa);
        }

        /// <summary>
        /// Joins USUARIO, this table and CAMPODEMONSTRATIVO on their shared ID columns and returns
        /// one match or null. Only the user's LOGIN, under the DESCRICAOAPROVADOR alias, and the
        /// row's DATAHORA are selected, so no other fields of the entity are filled.
        /// </summary>
        public CampoDemonstrativoBloqueioEtapa GetAprovador(long IDCampoDemonstrativo)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT DISTINCT 
                              U.LOGIN as DESCRICAOAPROVADOR,
                              CDE.DATAHORA AS DATAHORA
                              FROM USUARIO U
                              JOIN CAMPODEMONSTRATIVOBLOQUEIOETAPA CDE USING(IDUSUARIO)
                              JOIN CAMPODEMONSTRATIVO CD USING(IDCAMPODEMONSTRATIVO)
                              WHERE IDCAMPODEMONSTRATIVO = @IDCAMPODEMONSTRATIVO LIMIT 1";

                oSQL.ParamByName["IDCampoDemonstrativo"] = IDCampoDemonstrativo;

                return oSQL.OpenFirstOrDefault<CampoDemonstrativoBloqueioEtapa>();
            }
        }

    }
}
